/*
 * Stores and validates door groups within a locking plan. Name and door-group code must each be
 * unique per locking plan. Uniqueness is checked against unsaved entries in the set's Local
 * collection and against stored rows, and the code must also lie between 1 and a maximum supplied
 * by IDataValidation. InsertOrUpdate rejects a duplicate name by throwing, while Validate and
 * ValidateProperty collect errors in a ValidationResult instead. CanDelete gathers blocking
 * reasons from access profiles, electronic components and pending or transferred change records.
 */
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Common.Core.Validations;
using ObroRio.EasyAccess.Data.Model;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public class DoorGroupRepository : RepositoryForLockingplan<DoorGroup, int>, IDoorGroupRepository
    {
        /// <summary>
        /// Supplies MaxDoorGroupCode, the upper bound of the allowed code range.
        /// </summary>
        private readonly IDataValidation dataValidation;
        private readonly string namePropertyName;
        private readonly string doorGroupCodePropertyName;

        public DoorGroupRepository(IDataValidation dataValidation, IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            if (dataValidation == null)
            {
                throw new ArgumentNullException("dataValidation");
            }

            this.dataValidation = dataValidation;
            this.namePropertyName = GetPropertyName(d => d.Name);
            this.doorGroupCodePropertyName = GetPropertyName(d => d.DoorGroupCode);
        }

        /// <summary>
        /// SingleOrDefault returns null when no door group has this id and throws if more than one
        /// matches.
        /// </summary>
        public DoorGroup EntityIncluding(int id, params System.Linq.Expressions.Expression<System.Func<DoorGroup, object>>[] includeProperties)
        {
            return AllIncluding(includeProperties).SingleOrDefault(e => e.Id == id);
        }

        public override void InsertOrUpdate(DoorGroup entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // Only the name is enforced here; code range and code duplicates are reported only
            // through Validate or ValidateProperty.
            if (IsNameDuplicate(entity))
            {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.CurrentUICulture,
                        ErrorMessages.DuplicateDoorGroupName,
                        entity.Name));
            }

            base.InsertOrUpdate(entity);
        }

        public override ValidationResult<DoorGroup> ValidateProperty(
            DoorGroup entity,
            System.Linq.Expressions.Expression<System.Func<DoorGroup, object>> propertyDescriptor)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (propertyDescriptor == null)
            {
                throw new ArgumentNullException("propertyDescriptor");
            }

            ValidationResult<DoorGroup> returnValue = base.ValidateProperty(entity, propertyDescriptor);

            string propertyName = GetPropertyName(propertyDescriptor);
            // Both checks compare against the same property name independently, so a descriptor
            // selects at most one of them.
            if (propertyName == this.namePropertyName)
            {
                ValidateNameUniqueness(entity, returnValue);
            }

            if (propertyName == this.doorGroupCodePropertyName)
            {
                ValidateDoorGroupCode(entity, returnValue);
            }

            return returnValue;
        }

        public override ValidationResult<DoorGroup> Validate(DoorGroup entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // Name and code checks both run after the base checks, so errors from all three can be
            // present together.
            ValidationResult<DoorGroup> returnValue = base.Validate(entity);
            ValidateNameUniqueness(entity, returnValue);
            ValidateDoorGroupCode(entity, returnValue);
            return returnValue;
        }

        public IEnumerable<DoorGroup> GetAllForLockingPlanWithDetails(int lockingPlanId)
        {
            if (lockingPlanId <= 0)
            {
                throw new ArgumentException("lockingPlanId");
            }

            // The argument is checked again in the private helper, so both entry points reject ids
            // of 0 or below.
            return this.AllForLockingPlanWithDetails(lockingPlanId);
        }

        private IQueryable<DoorGroup> AllForLockingPlanWithDetails(int lockingPlanId)
        {
            if (lockingPlanId <= 0)
            {
                throw new ArgumentException("lockingPlanId");
            }

            // Loads the Lockingplan and ElectronicComponents navigation properties with each door
            // group of the plan.
            return AllForLockingplanIncluding(lockingPlanId, m => m.Lockingplan, m => m.ElectronicComponents);
        }

        private bool IsNameDuplicate(DoorGroup entity)
        {
            // Same-plan matches only: group names may repeat across locking plans. Both operands
            // of | are evaluated, so the stored-rows query always runs.
            return GetDataSet().Local.Any(
                d =>
                d != entity && d.Id == 0 && d.LockingplanId == entity.LockingplanId && d.Name == entity.Name)
                   |
                   GetDataSet().Any(
                d =>
                d.Id != entity.Id && d.Id != 0 && d.LockingplanId == entity.LockingplanId && d.Name == entity.Name);
        }

        private bool IsDoorGroupCodeDuplicate(DoorGroup entity)
        {
            return GetDataSet().Local.Any(
                d =>
                d != entity && d.Id == 0 && d.LockingplanId == entity.LockingplanId
                && d.DoorGroupCode == entity.DoorGroupCode)
                   |
                   GetDataSet().Any(
                       d =>
                       d.Id != entity.Id && d.Id != 0 && d.LockingplanId == entity.LockingplanId
                       && d.DoorGroupCode == entity.DoorGroupCode);
        }

        private void ValidateNameUniqueness(DoorGroup entity, ValidationResult<DoorGroup> returnValue)
        {
            if (IsNameDuplicate(entity))
            {
                string message = string.Format(
                    CultureInfo.CurrentUICulture,
                    ErrorMessages.DuplicateDoorGroupName,
                    entity.Name);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(this.namePropertyName, message));
            }
        }

        private void ValidateDoorGroupCode(DoorGroup entity, ValidationResult<DoorGroup> returnValue)
        {
            // The range is inclusive. With a maximum of 100, codes 0 and 101 fail, while 1 and 100
            // pass.
            if (entity.DoorGroupCode < 1 || entity.DoorGroupCode > this.dataValidation.MaxDoorGroupCode)
            {
                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(
                        this.doorGroupCodePropertyName,
                        ErrorMessages.DoorGroupCodeMaximum));
            }

            // Runs even when the range check already failed, so an out-of-range code that is also
            // taken yields two errors.
            if (IsDoorGroupCodeDuplicate(entity))
            {
                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(
                        this.doorGroupCodePropertyName,
                        ErrorMessages.DoorGroupCodeOccupied));
            }
        }

        public override ValidationResult<DoorGroup> CanDelete(DoorGroup entity)
        {
            ValidationResult<DoorGroup> returnValue = base.CanDelete(entity);

            // Every check below runs and adds its own entity-level error rather than stopping at
            // the first blocker.
            if (Context.AccessProfiles.Where(ap => ap.AllowedDoorGroups.Any(dg => dg.Id.Equals(entity.Id))).Any())
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.DoorGroupContainsAccessProfile);
            }

            if (Context.ElectronicComponents.Where(ec => ec.DoorGroups.Any(dg => dg.Id.Equals(entity.Id))).Any())
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.ElectronicalComponentsAsignedToDoorGroup);
            }

            // Change records hold values as strings, so the id is formatted with the invariant
            // culture to match them exactly.
            var entityIdString = entity.Id.ToString(CultureInfo.InvariantCulture);
            // Door group membership and allowed door group changes reference the group through
            // their old or new value. Code changes reference it through EntityId.
            if (GetPendingOrTransferredEntityChanges().Where(
                ch => ((ch.ChangeTypeId == (int)ChangeType.Component_DoorGroups ||
                        ch.ChangeTypeId == (int)ChangeType.AccessProfile_AllowedDoorGroups) &&
                       (ch.OriginalValue == entityIdString || ch.NewValue == entityIdString)) ||
                      (ch.ChangeTypeId == (int)ChangeType.DoorGroup_DoorGroupCode && ch.EntityId == entity.Id)).Any())
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.DoorGroupIsUsedInPendingOrTransferredJob);
            }

            return returnValue;
        }

        public IQueryable<DoorGroup> GetAllForLockingPlanAndElectronicComponentNoDetails(
            int lockingPlanId,
            int electronicComponentId)
        {
            // The electronic component id is not checked, and no related data is loaded; the
            // result is a deferred query scoped to the locking plan.
            var result = this.AllForLockingplan(lockingPlanId)
                .Where(dg => dg.ElectronicComponents.Any(ec => ec.Id == electronicComponentId));

            if (Logger.IsTraceEnabled)
            {
                // Logs the query's string form only when tracing is on, which avoids building the
                // string otherwise.
                Logger.Trace(result.ToString());
            }

            return result;
        }
    }
}
