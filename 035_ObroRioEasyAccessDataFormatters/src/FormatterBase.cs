namespace ObroRio.EasyAccess.Data.Formatters
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Autofac;

    using ObroRio.EasyAccess.Data.Model.Jobs;
    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

    /// <summary>
    /// Shared filtering for formatters that show an entity's change history.
    /// </summary>
    internal abstract class FormatterBase
    {
        protected IList<EntityChange> FilterChanges(IEnumerable<EntityChange> changeList)
        {
            var changeIdCache = new LazyCache<ChangeType, Dictionary<int, EntityChange>>(
                t => new Dictionary<int, EntityChange>());
            var returnList = new List<EntityChange>();
            // Newest first, so the first change kept for a field type or item is its latest one.
            foreach (var change in changeList.OrderByDescending(ch => ch.Id))
            {
                if (IsValueChange(change))
                {
                    // Only one value change per ChangeTypeId survives; this scan is linear in the
                    // list kept so far.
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
                        // Create and delete records for requirements and sequences, and test case
                        // copies, are all kept, even repeats.
                        case ChangeType.RequirementCreate:
                        case ChangeType.RequirementDelete:
                        case ChangeType.SequenceCreate:
                        case ChangeType.SequenceDelete:
                        case ChangeType.TestCaseCopy:
                            returnList.Add(change);
                            continue;
                    }

                    // For structural edits the affected item's id is the old value, or the new
                    // value when there is none; int.Parse throws if neither holds an integer.
                    var keyID = string.IsNullOrWhiteSpace(change.OriginalValue)
                                    ? int.Parse(change.NewValue)
                                    : int.Parse(change.OriginalValue);
                    // Items are deduplicated per change type, so the same id under two different
                    // types yields two entries.
                    var cachedValue = changeIdCache[(ChangeType)change.ChangeTypeId];
                    if (!cachedValue.ContainsKey(keyID))
                    {
                        cachedValue.Add(keyID, change);
                        returnList.Add(change);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// False for every structural edit; any other change type, including unknown ones, counts
        /// as a field value change.
        /// </summary>
        private bool IsValueChange(EntityChange change)
        {
            switch ((ChangeType)change.ChangeTypeId)
            {
                case ChangeType.RequirementCreate:
                case ChangeType.RequirementDelete:
                case ChangeType.SequenceCreate:
                case ChangeType.SequenceDelete:
                case ChangeType.TestCaseCopy:
                case ChangeType.TestCaseCreate:
                case ChangeType.TestCaseDelete:
                case ChangeType.CreateStep:
                case ChangeType.DeleteStep:
                case ChangeType.DeleteStepWithDependents:
                case ChangeType.Workflow_AddStep:
                case ChangeType.Workflow_RemoveStep:
                case ChangeType.Workflow_AddStepWithDependent:
                case ChangeType.Workflow_RemoveStepWithDependent:
                    return false;
                default:
                    return true;
            }
        }
    }
}
