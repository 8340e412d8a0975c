/*
 * Accumulates pending entity changes as a list of value and reference modifications, keyed by
 * entity kind, entity id and a property path string. Generic overloads map the entity's static CLR
 * type to a ModifiedEntityType through a fixed table and turn property expressions into path
 * strings with PropertyHelper. They then delegate to non-generic overloads, which all read and
 * edit the shared JobModifications collection. Value changes to the same entity and path are
 * merged into one entry. A reference addition cancels a pending removal of the same id or calendar
 * combination, and a removal cancels a pending addition, so an add followed by a remove leaves
 * nothing behind. Clear empties the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{
    public class JobTriggeringHandler
    {
        /// <summary>
        /// Lookups use the exact static type, so a type that is not listed, such as an unlisted
        /// subclass, makes the dictionary indexer throw KeyNotFoundException. Both interface and
        /// class entries exist for some kinds, so callers holding either static type get the same
        /// kind.
        /// </summary>
        private static readonly Dictionary<Type, ModifiedEntityType> TypeToModifiedEntityType =
            new Dictionary<Type, ModifiedEntityType>
            {
                {typeof(AccessProfile), ModifiedEntityType.AccessProfile},
                {typeof(IAccessProfile), ModifiedEntityType.AccessProfile},
                {typeof(IStandardUseElectronicMedium), ModifiedEntityType.ElectronicMedium},
                {typeof(StandardUseElectronicMedium), ModifiedEntityType.ElectronicMedium},
                {typeof(IFocusPlusElectronicMedium), ModifiedEntityType.ElectronicMedium},
                {typeof(FocusPlusElectronicMedium), ModifiedEntityType.ElectronicMedium},
                {typeof(ElectronicComponent), ModifiedEntityType.ElectronicComponent},
                {typeof(TimeZone), ModifiedEntityType.TimeZone},
                {typeof(MediumTimeProfile), ModifiedEntityType.MediumTimeProfile},
                {typeof(ComponentTimeProfile), ModifiedEntityType.ComponentTimeProfile},
                {typeof(DoorGroup), ModifiedEntityType.DoorGroup},
                {typeof(Calendar), ModifiedEntityType.Calendar},
                {typeof(UiuDevice), ModifiedEntityType.UiuDevice},
                {typeof(VntDevice), ModifiedEntityType.VntDevice}
            };

        public JobTriggeringHandler()
        {
            // Starts empty; every method assumes this collection is non-null, including after a
            // caller replaces it through the setter.
            JobModifications = new Collection<IJobModification>();
        }

        public ICollection<IJobModification> JobModifications { get; set; }

        /// <summary>
        /// Compiles the expression on each call and passes both its path and the compiled getter
        /// on, so the original value is read from the entity at call time; call this before
        /// assigning newValue to the entity.
        /// </summary>
        public void SetJobValueModification<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, object newValue)
            where TEntity : IEntity<int>
        {
            SetJobValueModification(entity, PropertyHelper.GetPropertiesName(propertyExpression),
                    propertyExpression.Compile(),
                    newValue);
        }

        /// <summary>
        /// Takes the original value from the caller instead of reading it from the entity, so it
        /// also works after the entity has already been changed.
        /// </summary>
        public void SetJobValueModification<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, object originalValue, object newValue)
            where TEntity : IEntity<int>
        {
            SetJobValueModification(TypeToModifiedEntityType[typeof(TEntity)], entity.Id,
                PropertyHelper.GetPropertiesName(propertyExpression), originalValue, newValue);
        }

        /// <summary>
        /// Reads the current property value through the getter and uses it as the original value
        /// for the modification.
        /// </summary>
        public void SetJobValueModification<TEntity, TValue>(TEntity entity, string propertyPath,
            Func<TEntity, TValue> propertyValue, object newValue)
            where TEntity : IEntity<int>
        {
            SetJobValueModification(TypeToModifiedEntityType[typeof(TEntity)], entity.Id, propertyPath,
                propertyValue.Invoke(entity), newValue);
        }

        /// <summary>
        /// Only this overload edits value modifications; the generic overloads all end here.
        /// </summary>
        public void SetJobValueModification(ModifiedEntityType modifiedEntityType, int modifiedEntityId,
            string propertyPath, object originalValue, object newValue)
        {
            // Null-safe equality: null to null, or an original whose Equals accepts the new value,
            // counts as no change and records nothing.
            if (originalValue == null ? newValue == null : originalValue.Equals(newValue))
                return;

            // At most one value modification per entity kind, id and path is expected, because a
            // second change merges into the first one found here.
            var existingValueModification = JobModifications.OfType<ValueModification>().FirstOrDefault(vm =>
                vm.ModifiedEntityType == modifiedEntityType && vm.ModificationEntityId == modifiedEntityId &&
                string.Equals(propertyPath, vm.Path));

            if (existingValueModification != null)
            {
                // The existing entry keeps its first original value and only takes the latest new
                // value. Example: a first call with 5 to 7 adds an entry (5, 7); a later call with
                // 7 to 5 sets its new value to 5.
                existingValueModification.NewValue = newValue;
                // When the merged entry reports IsModified false, it is dropped so that no change
                // is sent for that path.
                if (!existingValueModification.IsModified)
                    JobModifications.Remove(existingValueModification);
            }
            else
                JobModifications.Add(new ValueModification(modifiedEntityType, modifiedEntityId, propertyPath,
                    originalValue, newValue));
        }

        /// <summary>
        /// Appended without any duplicate check, so repeated calls add repeated entries.
        /// </summary>
        public void AddJobDeleteModification(int mediumCode, int jobNumber, int vntDeviceId)
        {
            // Combines the medium code and job number into one string. Example: code 3 and job 17
            // give "MC3|JN17", which becomes the new value with an empty path and a null original
            // on the given VntDevice id.
            var ui = $"MC{mediumCode}|JN{jobNumber}";
            JobModifications.Add(new ValueModification(ModifiedEntityType.VntDevice, vntDeviceId, string.Empty, null,
                ui));
        }

        public void AddJobNumberResetDisableModification(int mediumId)
        {
            // Records an electronic medium entry whose path is the ArticleId property name of
            // StandardUseElectronicMedium, with a null original and an empty-string new value;
            // there is no duplicate check.
            JobModifications.Add(
                new ValueModification(ModifiedEntityType.ElectronicMedium, mediumId,
                    PropertyHelper.GetPropertyName<StandardUseElectronicMedium, int>(v => v.ArticleId), null,
                    string.Empty));
        }

        public void ModifyJobCalendarReferenceModification<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, string originalCombinationValue,
            string newCombinationValue)
            where TEntity : IEntity<int>
        {
            ModifyJobCalendarReferenceModification(TypeToModifiedEntityType[typeof(TEntity)], entity.Id,
                PropertyHelper.GetPropertiesName(propertyExpression), originalCombinationValue, newCombinationValue);
        }

        /// <summary>
        /// Unlike the add and remove calendar methods, this one never merges or cancels; each call
        /// whose two combinations differ appends a new ReferenceModification holding both values.
        /// </summary>
        public void ModifyJobCalendarReferenceModification(ModifiedEntityType modifiedEntityType,
            int modifiedEntityId, string propertyPath, string originalCombinationValue, string newCombinationValue)
        {
            if (originalCombinationValue == null
                ? newCombinationValue == null
                : originalCombinationValue.Equals(newCombinationValue))
                return;

            JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedEntityId, propertyPath,
                originalCombinationValue, newCombinationValue));
        }

        /// <summary>
        /// The reference ID is being added and will be transferred with the next job process.
        /// </summary>
        /// <returns>Returns true if value is added otherwise false who mean the value was remove completely from the current <see cref="JobModifications" /> list.</returns>
        /// <remarks> 
        /// If the add value idToAdd already has an existing <see cref="ReferenceModification" /> were the <see cref="ReferenceModification.NewValue" /> is null and the orginal value are the same as the idToAdd, then the existing entity will be removed from the list, otherwise the value is add to the list.
        /// </remarks>
        public bool AddJobReferenceModification<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, int idToAdd)
            where TEntity : IEntity<int>
        {
            return AddJobReferenceModification(TypeToModifiedEntityType[typeof(TEntity)], entity.Id,
                PropertyHelper.GetPropertiesName(propertyExpression), idToAdd);
        }

        /// <summary>
        /// Returns false when the add only cancels a pending removal, and true when a new addition
        /// entry is appended.
        /// </summary>
        private bool AddJobReferenceModification(ModifiedEntityType modifiedEntityType, int modifiedEntityId,
            string referencePath, int idToAdd)
        {
            // A pending removal of idToAdd is stored with OriginalValue equal to the id and
            // NewValue null, as written by RemoveJobReferenceModification. The id is boxed for
            // object.Equals, so only a stored value that equals the int id matches.
            var existingReferenceModification = JobModifications.OfType<ReferenceModification>().FirstOrDefault(
                rm => rm.ModifiedEntityType == modifiedEntityType && rm.ModificationEntityId == modifiedEntityId &&
                      string.Equals(rm.Path, referencePath) && object.Equals(rm.OriginalValue, idToAdd) &&
                      rm.NewValue == null);

            if (existingReferenceModification != null)
            {
                // Example: removing id 12 and then adding 12 on the same entity and path leaves no
                // entry for 12, and this call returns false.
                JobModifications.Remove(existingReferenceModification);
                return false;
            }
            else
            {
                // A pending addition is stored with a null original and the id as the new value;
                // RemoveJobReferenceModification looks for this exact shape to cancel it.
                JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedEntityId, referencePath,
                    null, idToAdd));
                return true;
            }
        }

        /// <summary>
        /// The added reference IDs are collected and will be transferred with the next job process.
        /// </summary>
        /// <remarks> 
        /// If one of the added value of ids (the newIdList) already has an existing <see cref="ReferenceModification" />, the original value are the same as the id, and where <see cref="ReferenceModification.NewValue" /> is null, then the existing entity will be removed from the list, otherwise the value is added to the list.
        /// </remarks>
        public void AddJobReferenceModifications<TEntity, TValue>(TEntity modifiedEntity,
            Expression<Func<TEntity, TValue>> propertyExpression, IEnumerable<int> newIdList)
            where TEntity : IEntity<int>
        {
            // Batch form of AddJobReferenceModification for one entity: each id either cancels one
            // pending removal or appends one addition.
            var modifiedEntityType = TypeToModifiedEntityType[typeof(TEntity)];
            var referencePath = PropertyHelper.GetPropertiesName(propertyExpression);

            // Snapshot of the pending removals on this entity and path. Each match is taken out of
            // both lists, so one removal can cancel at most one incoming id.
            var existingReferenceModifications = JobModifications.OfType<ReferenceModification>()
                .Where(rm => rm.ModifiedEntityType == modifiedEntityType &&
                             rm.ModificationEntityId == modifiedEntity.Id && string.Equals(rm.Path, referencePath) &&
                             rm.NewValue == null)
                .ToList();

            foreach (var newValue in newIdList)
            {
                // Example: with a pending removal of 4 and newIdList [4, 4], the first 4 cancels
                // the removal and the second 4 appends an addition of 4.
                var existingReferenceModification = existingReferenceModifications.FirstOrDefault(rm =>
                    object.Equals(rm.OriginalValue, newValue));

                if (existingReferenceModification != null)
                {
                    JobModifications.Remove(existingReferenceModification);
                    existingReferenceModifications.Remove(existingReferenceModification);
                }
                else
                    JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedEntity.Id,
                        referencePath,
                        null, newValue));
            }
        }

        /// <summary>
        /// entityType selects the modified entity kind, and TEntity only types the property
        /// expression that yields the path. One referenced entity is added to many modified
        /// entities.
        /// </summary>
        public void AddJobReferenceModifications<TEntity, TValue>(Type entityType, IEnumerable<int> modifiedEntityIds,
            Expression<Func<TEntity, TValue>> propertyExpression, IEntity<int> addedEntity) where TEntity : IEntity<int>
        {
            var modifiedEntityType = TypeToModifiedEntityType[entityType];

            var referencePath = PropertyHelper.GetPropertiesName(propertyExpression);

            // modifiedEntityIds is enumerated once per pending modification here and again in the
            // loop below, so it should yield the same ids each time.
            var existingReferenceModifications = JobModifications.OfType<ReferenceModification>()
                .Where(rm => rm.ModifiedEntityType == modifiedEntityType &&
                             modifiedEntityIds.Contains(rm.ModificationEntityId) && string.Equals(rm.Path, referencePath) &&
                             rm.NewValue == null)
                .ToList();

            foreach (var modifiedId in modifiedEntityIds)
            {
                // Matches by entity id and original value, so only a pending removal of the added
                // entity on that path is cancelled.
                var existingReferenceModification = existingReferenceModifications.FirstOrDefault(rm => rm.ModificationEntityId == modifiedId && object.Equals(rm.OriginalValue, addedEntity.Id));

                if (existingReferenceModification != null)
                {
                    JobModifications.Remove(existingReferenceModification);
                    existingReferenceModifications.Remove(existingReferenceModification);
                }
                else
                    JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedId,
                        referencePath,
                        null, addedEntity.Id));
            }
        }

        public void AddCalendarJobReferenceModification<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, string valueCombination)
            where TEntity : IEntity<int>
        {
            AddCalendarJobReferenceModification(TypeToModifiedEntityType[typeof(TEntity)], entity.Id,
                PropertyHelper.GetPropertiesName(propertyExpression), valueCombination);
        }

        /// <summary>
        /// Same cancel-or-append logic as the id-based add, but the value is a calendar combination
        /// string and nothing is returned.
        /// </summary>
        public void AddCalendarJobReferenceModification(ModifiedEntityType modifiedEntityType, int modifiedEntityId,
            string referencePath, string valueCombination)
        {
            // Matches a pending calendar removal, stored by RemoveCalendarJobReferenceModification
            // with this combination as the original and a null new value.
            var existingReferenceModification = JobModifications.OfType<ReferenceModification>().FirstOrDefault(
                rm => rm.ModifiedEntityType == modifiedEntityType && rm.ModificationEntityId == modifiedEntityId &&
                      string.Equals(rm.Path, referencePath) && object.Equals(rm.OriginalValue, valueCombination) &&
                      rm.NewValue == null);

            if (existingReferenceModification != null)
                JobModifications.Remove(existingReferenceModification);
            else
                JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedEntityId, referencePath,
                    null, valueCombination));
        }

        /// <summary>
        /// The reference ID is being removed and the removal will be transferred with the next job process.
        /// </summary>
        /// <returns>Returns true if value is removed otherwise false who mean the value was remove completely from the current <see cref="JobModifications" /> list.</returns>
        /// <remarks> 
        /// If the remove value idToRemove already has an existing <see cref="ReferenceModification" /> were the <see cref="ReferenceModification.OriginalValue" /> is null and the new value are the same as the idToRemove, then the existing entity will be removed from the list, otherwise a removal is added to the list.
        /// </remarks>
        public bool RemoveJobReferenceModification<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, int idToRemove)
            where TEntity : IEntity<int>
        {
            return RemoveJobReferenceModification(TypeToModifiedEntityType[typeof(TEntity)], entity.Id,
                PropertyHelper.GetPropertiesName(propertyExpression), idToRemove);
        }

        /// <summary>
        /// Mirror of AddJobReferenceModification: returns false when a pending addition is
        /// cancelled, and true when a removal entry is appended.
        /// </summary>
        private bool RemoveJobReferenceModification(ModifiedEntityType modifiedEntityType, int modifiedEntityId,
            string referencePath, int idToRemove)
        {
            // A pending addition of idToRemove has a null original and the id as its new value.
            var existingReferenceModification = JobModifications.OfType<ReferenceModification>().FirstOrDefault(
                rm => rm.ModifiedEntityType == modifiedEntityType && rm.ModificationEntityId == modifiedEntityId &&
                      string.Equals(rm.Path, referencePath) && object.Equals(rm.NewValue, idToRemove) &&
                      rm.OriginalValue == null);

            if (existingReferenceModification != null)
            {
                JobModifications.Remove(existingReferenceModification);
                return false;
            }
            else
            {
                // A removal is stored with the id as the original value and a null new value,
                // which is the shape the add methods look for to cancel it.
                JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedEntityId, referencePath,
                    idToRemove, null));
                return true;
            }
        }

        /// <summary>
        /// The removed reference IDs are collected and will be transferred with the next job process.
        /// </summary>
        /// <remarks> 
        /// If one of the removed ids (the idListToRemove) already has an existing <see cref="ReferenceModification" />, the new value is the same as the id, and where <see cref="ReferenceModification.OriginalValue" /> is null, then the existing entity will be removed from the list, otherwise a removal is added to the list.
        /// </remarks>
        public void RemoveJobReferenceModifications<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, IEnumerable<int> idListToRemove)
            where TEntity : IEntity<int>
        {
            // Batch removal for one entity: each id either cancels one pending addition or appends
            // one removal.
            var modifiedEntityType = TypeToModifiedEntityType[typeof(TEntity)];
            var referencePath = PropertyHelper.GetPropertiesName(propertyExpression);

            // Snapshot of the pending additions on this entity and path. Matched entries leave the
            // snapshot, so duplicate ids in idListToRemove can cancel at most one addition each.
            var existingReferenceModifications = JobModifications.OfType<ReferenceModification>()
                .Where(rm => rm.ModifiedEntityType == modifiedEntityType &&
                             rm.ModificationEntityId == entity.Id && string.Equals(rm.Path, referencePath) &&
                             rm.OriginalValue == null)
                .ToList();

            foreach (var idToRemove in idListToRemove)
            {
                var existingReferenceModification = existingReferenceModifications.FirstOrDefault(rm => object.Equals(rm.NewValue, idToRemove));

                if (existingReferenceModification != null)
                {
                    JobModifications.Remove(existingReferenceModification);
                    existingReferenceModifications.Remove(existingReferenceModification);
                }
                else
                    JobModifications.Add(new ReferenceModification(modifiedEntityType, entity.Id, referencePath,
                        idToRemove, null));
            }
        }

        /// <summary>
        /// Removes one referenced entity from many modified entities; entityType, not TEntity,
        /// selects the entity kind.
        /// </summary>
        public void RemoveJobReferenceModifications<TEntity, TValue>(Type entityType,
            IEnumerable<int> modifiedEntityIds, Expression<Func<TEntity, TValue>> propertyExpression,
            IEntity<int> removedEntity) where TEntity : IEntity<int>
        {
            var modifiedEntityType = TypeToModifiedEntityType[entityType];
            var referencePath = PropertyHelper.GetPropertiesName(propertyExpression);

            // As in the add overload, modifiedEntityIds is enumerated several times, so a lazy
            // sequence must give the same ids on each pass.
            var existingReferenceModifications = JobModifications.OfType<ReferenceModification>()
                .Where(rm => rm.ModifiedEntityType == modifiedEntityType &&
                             modifiedEntityIds.Contains(rm.ModificationEntityId) && string.Equals(rm.Path, referencePath) &&
                             rm.OriginalValue == null)
                .ToList();

            foreach (var modifiedId in modifiedEntityIds)
            {
                // Matches by entity id and new value, so only a pending addition of the removed
                // entity on that path is cancelled.
                var existingReferenceModification = existingReferenceModifications.FirstOrDefault(rm => rm.ModificationEntityId == modifiedId && object.Equals(rm.NewValue, removedEntity.Id));

                if (existingReferenceModification != null)
                {
                    JobModifications.Remove(existingReferenceModification);
                    existingReferenceModifications.Remove(existingReferenceModification);
                }
                else
                    JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedId,
                        referencePath,
                        removedEntity.Id, null));
            }
        }

        public void RemoveCalendarJobReferenceModification<TEntity, TValue>(TEntity entity,
            Expression<Func<TEntity, TValue>> propertyExpression, string valueCombination)
            where TEntity : IEntity<int>
        {
            RemoveCalendarJobReferenceModification(TypeToModifiedEntityType[typeof(TEntity)], entity.Id,
                PropertyHelper.GetPropertiesName(propertyExpression), valueCombination);
        }

        /// <summary>
        /// Cancels a pending calendar addition with the same combination, or else appends a removal
        /// with the combination as the original and a null new value.
        /// </summary>
        public void RemoveCalendarJobReferenceModification(ModifiedEntityType modifiedEntityType,
            int modifiedEntityId, string referencePath, string valueCombination)
        {
            var existingReferenceModification = JobModifications.OfType<ReferenceModification>().FirstOrDefault(
                rm => rm.ModifiedEntityType == modifiedEntityType && rm.ModificationEntityId == modifiedEntityId &&
                      string.Equals(rm.Path, referencePath) && object.Equals(rm.NewValue, valueCombination) &&
                      rm.OriginalValue == null);

            if (existingReferenceModification != null)
                JobModifications.Remove(existingReferenceModification);
            else
                JobModifications.Add(new ReferenceModification(modifiedEntityType, modifiedEntityId, referencePath,
                    valueCombination, null));
        }

        /// <summary>
        /// Clears whatever collection JobModifications currently refers to, including one set from
        /// outside.
        /// </summary>
        public void Clear()
        {
            JobModifications.Clear();
        }
    }
}
