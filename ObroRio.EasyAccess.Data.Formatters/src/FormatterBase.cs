/*
 * Reduces a sequence of entity changes to the ones to report. Changes are walked from highest Id
 * down; most change types keep only their first (highest-Id) entry, while job deletions are all
 * kept. FilterChanges is protected for use by derived formatters.
 */
namespace ObroRio.EasyAccess.Data.Formatters
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Autofac;

    using ObroRio.EasyAccess.Data.Model.Jobs;
    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

    internal abstract class FormatterBase
    {
        protected IList<EntityChange> FilterChanges(IEnumerable<EntityChange> changeList)
        {
            var changeIdCache = new LazyCache<ChangeType, Dictionary<int, EntityChange>>(
                t => new Dictionary<int, EntityChange>());
            var returnList = new List<EntityChange>();
            // Descending Id order makes the first change seen for a type the one with the highest
            // Id. For example, Ids 7 and 4 of one type keep only 7.
            foreach (var change in changeList.OrderByDescending(ch => ch.Id))
            {
                if (IsValueChange(change))
                {
                    // Scans the kept list, so a type already kept rejects every later, lower-Id
                    // change of that type.
                    if (returnList.All(ch => ch.ChangeTypeId != change.ChangeTypeId))
                    {
                        returnList.Add(change);
                    }
                }
                else
                {
                    var changeType = (ChangeType)change.ChangeTypeId;
                    switch (changeType)
                    {
                        // Job deletions on a network terminal each name their own medium and job
                        // ("MC12|JN3"), so all are kept, even repeats.
                        case ChangeType.VntDevice_DeleteJob:
                            returnList.Add(change);
                            continue;
                    }

                    var keyID = string.IsNullOrWhiteSpace(change.OriginalValue)
                                    ? int.Parse(change.NewValue)
                                    : int.Parse(change.OriginalValue);
                    var cachedValue = changeIdCache[(ChangeType)change.ChangeTypeId];
                    if (!cachedValue.ContainsKey(keyID))
                    {
                        cachedValue.Add(keyID, change);
                        returnList.Add(change);
                    }
                }
            }

            // The result stays in descending Id order.
            return returnList;
        }

        /// <summary>
        /// Only VntDevice_DeleteJob counts as a non-value change; every other type id, including
        /// values outside the enum, is a value change.
        /// </summary>
        private bool IsValueChange(EntityChange change)
        {
            switch ((ChangeType)change.ChangeTypeId)
            {
                case ChangeType.VntDevice_DeleteJob:
                    return false;
                default:
                    return true;
            }
        }
    }
}
