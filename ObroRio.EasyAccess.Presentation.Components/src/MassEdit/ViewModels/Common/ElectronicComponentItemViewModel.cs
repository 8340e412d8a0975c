/*
 * Wraps one electronic component entity for mass editing: each setter writes the new value into
 * the entity through a property path from ComponentEntityPropertyMapper, and records an
 * ElectronicComponentModification that keeps the value from before the first edit. These records
 * let edits be reverted one at a time or all together, and are packaged with the entity's id and
 * timestamp. Each property-setter change revalidates through the mass-edit validator, which routes
 * errors to view-model properties. Replacing the mechatronic component first undoes pending edits
 * on the old entity, then installs the new entity and its entry point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Components.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.Validators;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    public abstract class ElectronicComponentItemViewModel<TMechatronic> : EntityValidatingViewModel<ElectronicComponent>,
        IElectronicComponentItemViewModel where TMechatronic : MechatronicComponent
    {
        private readonly IElectronicComponentsMassEditValidator viewModelValidator;
        /// <summary>
        /// Holds at most one entry per modification type, because both setters remove any existing
        /// entry of that type before adding one.
        /// </summary>
        private readonly List<ElectronicComponentModification> modifications = new List<ElectronicComponentModification>();
        protected List<ElectronicComponentModification> Modifications => modifications;

        /// <summary>
        /// A setter that brings a value back to its original removes that value's entry, so this
        /// can become false again.
        /// </summary>
        public bool IsModified => Modifications.Count > 0;
        public EntryPoint EntryPoint { get; private set; }

        public int CylinderCode => Entity.CylinderCode;

        /// <summary>
        /// EntryPoint stays null until SetMechatronic runs, and every location string then falls
        /// back to empty.
        /// </summary>
        public string DoorNumber => EntryPoint != null ? EntryPoint.DoorNumber : string.Empty;
        public string RoomDescription => EntryPoint != null ? EntryPoint.RoomName : string.Empty;
        /// <summary>
        /// Hierarchy levels 0, 1 and 2 are read as property, building and floor.
        /// </summary>
        public string PropertyName => EntryPoint != null ? HierarchyHelper.GetHierarchyNameAtLevel(EntryPoint, 0) : string.Empty;
        public string Building => EntryPoint != null ? HierarchyHelper.GetHierarchyNameAtLevel(EntryPoint, 1) : string.Empty;
        public string Floor => EntryPoint != null ? HierarchyHelper.GetHierarchyNameAtLevel(EntryPoint, 2) : string.Empty;

        public DateTime? StartDate
        {
            // Getters read the entity directly, so they show pending edits, which the setters have
            // already written into it.
            get => Entity.StartDate.Date;
            set => SetPropertyModification(ElectronicComponentModificationType.StartDate, value);
        }

        public bool? StartDateActive
        {
            get => Entity.StartDate.IsActive;
            set => SetPropertyModification(ElectronicComponentModificationType.StartDateActive, value);
        }

        public DateTime? EndDate
        {
            get => Entity.EndDate.Date;
            set => SetPropertyModification(ElectronicComponentModificationType.EndDate, value);
        }

        public bool? EndDateActive
        {
            get => Entity.EndDate.IsActive;
            set => SetPropertyModification(ElectronicComponentModificationType.EndDateActive, value);
        }

        public int FreePassModeId
        {
            get => Entity.FreepassModeId;
            set => SetPropertyModification(ElectronicComponentModificationType.FreepassMode, value);
        }

        public int? ComponentTimeProfileId
        {
            get => Entity.ComponentTimeProfileId;
            set => SetPropertyModification(ElectronicComponentModificationType.TimeProfile, value);
        }

        public int? CalendarId
        {
            get => Entity.CalendarId;
            set => SetPropertyModification(ElectronicComponentModificationType.Calendar, value);
        }

        public int? BatteryStatusId
        {
            get => Entity.BatteryStatusId;
            set
            {
                // The change is accepted only while the entity's current status is Low or Empty;
                // otherwise the assignment is ignored and no validation runs. Because the entity
                // holds the newly written status, a later assignment is also ignored once it has
                // moved to another status. Status and a status date of DateTime.Now are recorded
                // together, and RevertChange relies on that pairing.
                if (Entity.BatteryStatusId == BatteryStatus.Low || Entity.BatteryStatusId == BatteryStatus.Empty)
                {
                    SetPropertyModification(ElectronicComponentModificationType.BatteryStatus, value);
                    SetPropertyModification(ElectronicComponentModificationType.BatteryStatusDate, DateTime.Now);
                }
            }
        }

        protected ElectronicComponentItemViewModel(IElectronicComponentsMassEditValidator massEditValidator, IEntityValidator<ElectronicComponent, int> validator) : base(validator)
        {
            viewModelValidator = massEditValidator;
        }

        public void RevertChanges()
        {
            // Errors are cleared here without running Validate again.
            ErrorStack.Clear();
            ResetModifications();
        }

        public void RevertChange(string propertyPath, bool validation)
        {
            // The view-model property path is turned into a modification type, and that type into
            // an entity path. A property with no pending edit returns early, before any
            // validation.
            var modificationType = ComponentItemPropertyMapping.GetModificationType(propertyPath);
            var modification = modifications.FirstOrDefault(m => m.ModificationType == modificationType);
            if (modification == null)
                return;

            var propertyPathForModification = ComponentEntityPropertyMapper.GetModificationPropertyPath(modificationType);
            ReflectionHelper.SetPropertyPathValue(Entity, propertyPathForModification, modification.OriginalValue);
            modifications.Remove(modification);

            // Reverting a battery status also restores and removes the status date. Single expects
            // exactly one date entry, the one the BatteryStatusId setter adds alongside the
            // status.
            if (modificationType == ElectronicComponentModificationType.BatteryStatus)
            {
                modification = modifications.Single(m => m.ModificationType == ElectronicComponentModificationType.BatteryStatusDate);
                propertyPathForModification = ComponentEntityPropertyMapper.GetModificationPropertyPath(modification.ModificationType);
                ReflectionHelper.SetPropertyPathValue(Entity, propertyPathForModification, modification.OriginalValue);
                modifications.Remove(modification);
            }

            if (validation)
                Validate();
        }

        public EntityModificationsPackage ReturnModificationsPackage()
        {
            // ToArray copies the list, so edits made after this call do not change the package's
            // contents.
            return new EntityModificationsPackage(Id, new BigInteger(Entity.Timestamp), Modifications.ToArray());
        }

        public virtual void SetMechatronic(TMechatronic mechatronicComponent)
        {
            // Pending edits are undone on the entity they were made to, before it is replaced.
            ResetModifications();
            SetEntity(mechatronicComponent.ElectronicComponent);
            // EntryPoint is set after the entity, and the location properties read it.
            EntryPoint = mechatronicComponent.EntryPoint;
        }

        /// <summary>
        /// A newly set entity starts with no modifications. The reset runs after the base call, on
        /// the new entity, so SetMechatronic undoes the old entity's edits before replacing it.
        /// </summary>
        protected override void OnSetEntity(ElectronicComponent newEntity)
        {
            base.OnSetEntity(newEntity);
            InitializeModifications();
        }

        protected virtual void InitializeModifications()
        {
            ResetModifications();
        }

        protected virtual void ResetModifications()
        {
            // Original values are written back one at a time. Types with no mapped entity path are
            // skipped, so their entries are only dropped when the list is cleared.
            foreach (var modification in modifications)
            {
                var propertyPathForModification = ComponentEntityPropertyMapper.GetModificationPropertyPath(modification.ModificationType);
                if (string.IsNullOrWhiteSpace(propertyPathForModification))
                    continue;
                ReflectionHelper.SetPropertyPathValue(Entity, propertyPathForModification, modification.OriginalValue);
            }

            modifications.Clear();
        }

        /// <summary>
        /// Many-to-many edits replace any earlier entry of the same type and record no original
        /// value. An empty array records nothing. The entity is not touched, and Validate is not
        /// called.
        /// </summary>
        protected void SetManyToManyModification(int[] newValue, ElectronicComponentModificationType modificationType)
        {
            modifications.RemoveAll(m => m.ModificationType == modificationType);
            if (newValue.Length == 0)
                return;

            modifications.Add(new ElectronicComponentModification(newValue, null, modificationType));
        }

        protected void SetPropertyModification(ElectronicComponentModificationType modificationType, object newValue)
        {
            var modification = modifications.SingleOrDefault(m => m.ModificationType == modificationType);
            var propertyPath = ComponentEntityPropertyMapper.GetModificationPropertyPath(modificationType);
            // Reusing the stored original keeps the first value across repeated edits. Example:
            // StartDate A set to B records (B, A). Setting it to C then replaces that with (C, A).
            // Setting it back to A removes the entry, because A equals the original.
            var oldValue = modification != null ? modification.OriginalValue : ReflectionHelper.GetPropertyPathValue(Entity, propertyPath);

            if (modification != null)
                modifications.Remove(modification);

            // The static Equals compares nulls and boxed values such as int and DateTime by value.
            if (!Equals(newValue, oldValue))
            {
                modification = new ElectronicComponentModification(newValue, oldValue, modificationType);
                modifications.Add(modification);
            }

            // The entity is written and validated even when the new value equals the original.
            ReflectionHelper.SetPropertyPathValue(Entity, propertyPath, newValue);

            Validate();
        }

        public override bool Validate()
        {
            ErrorStack.Clear();
            var validationResult = viewModelValidator.Validate(Entity);

            // Errors are grouped by model property name, and each group's messages are joined by
            // newlines into one message on the matching view-model property. For example, two
            // EndDate errors show as one two-line message.
            var groupedErrors = validationResult.PropertyValidationErrors.GroupBy(ve => ve.PropertyName,
                ve => ve.ErrorMessage);
            foreach (var errorGroup in groupedErrors)
            {
                var viewModelProperty = GetViewModelPropertyForModelProperty(errorGroup.Key);
                var errorMessage = string.Join(Environment.NewLine, errorGroup);
                SetValidationMessage(viewModelProperty, errorMessage);
            }

            // Entity-level errors have no property, so they go onto the error stack instead.
            foreach (var entityValidationError in validationResult.EntityValidationErrors)
                ErrorStack.EntityValidationErrors.Add(entityValidationError);

            // A property-changed notification named ValidateProperties is raised only after all
            // messages are in place.
            RaisePropertyChanged("ValidateProperties");

            return validationResult.IsValid;
        }
    }
}
