/*
 * Wraps one electronic component as a validating grid row for assigning a component time profile.
 * The row may carry an entry point; its door number, room name and the names at hierarchy levels 0
 * to 2 are shown as read-only columns. When the entry point is absent, every one of these columns
 * is null. Validate clears the error stack and runs the time-profile rules against the entity into
 * a fresh ValidationResult. It copies property errors onto the matching view-model properties and
 * entity errors onto the error stack, then reports whether the stack is empty.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Services;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    public class ComponentTimeProfileAssignElectronicComponentGridRowViewModel :
        EntityValidatingViewModel<ElectronicComponent>
    {
        //////////////////////////////////////////////////////////////////////////////////////
        /// Member Variables
        /// /////////////////////////////////////////////////////////////////////////////////
        private readonly EntryPoint entryPoint;

        ////////////////////////////////////////////////////////////////////////////////////
        /// Constructors
        /// /////////////////////////////////////////////////////////////////////////////////
        public ComponentTimeProfileAssignElectronicComponentGridRowViewModel(ElectronicComponent electronicComponent,
            IComponentsManager componentsManager, EntryPoint entryPoint = null)
            : base(componentsManager.ElectronicComponentManipulator)
        {
            Contract.Requires(electronicComponent != null);
            Contract.Ensures(Entity != null);

            // The entity is set through the base class here, so the Ensures condition and every
            // getter below have a component to read.
            SetEntity(electronicComponent);
            this.entryPoint = entryPoint;
        }
        ////////////////////////////////////////////////////////////////////////////////////
        /// Properties
        /// /////////////////////////////////////////////////////////////////////////////////
        public ElectronicComponent ElectronicComponent
        {
            get { return Entity; }
        }

        public int CylinderCode
        {
            get { return Entity.CylinderCode; }
        }
        public string EntryPointDoorNumber
        {
            get
            {
                if (entryPoint == null)
                    return null;

                return entryPoint.DoorNumber;
            }
        }

        public string EntryPointPropertyName
        {
            get
            {
                if (entryPoint == null)
                    return null;

                // Reads level 0 of the entry point's hierarchy; the next two columns read levels 1
                // and 2 of the same hierarchy.
                return HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 0);
            }
        }

        public string EntryPointBuildingName
        {
            get
            {
                if (entryPoint == null)
                    return null;

                return HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 1);
            }
        }

        public string EntryPointFloorName
        {
            get
            {
                if (entryPoint == null)
                    return null;

                return HierarchyHelper.GetHierarchyNameAtLevel(entryPoint, 2);
            }
        }

        public string EntryPointRoomName
        {
            get
            {
                if (entryPoint == null)
                    return null;

                return entryPoint.RoomName;
            }
        }
        ////////////////////////////////////////////////////////////////////////////////////
        /// Methods
        /// /////////////////////////////////////////////////////////////////////////////////
        public override bool Validate()
        {
            // With no entity there is nothing to check, so the row counts as valid.
            if (Entity == null)
                return true;

            // Clearing first stops errors from an earlier run from remaining after the component
            // has been corrected.
            ErrorStack.Clear();
            var result = new ValidationResult();
            ValidateComponentTimeProfileAssignment(Entity, result);

            // Errors on the same model property are merged. For example, two messages on
            // ComponentTimeProfileId become one newline-joined string, set once on the view-model
            // property that the model property maps to.
            foreach (var errorGroup in result.PropertyValidationErrors.GroupBy(ve => ve.PropertyName,
                ve => ve.ErrorMessage))
            {
                string viewModelPropertyName = GetViewModelPropertyForModelProperty(errorGroup.Key);
                string errorMessageAsString = String.Join(Environment.NewLine, errorGroup);

                SetValidationMessage(viewModelPropertyName, errorMessageAsString);
            }

            foreach (var entityValidationError in result.EntityValidationErrors)
                ErrorStack.EntityValidationErrors.Add(entityValidationError);

            return ErrorStack.IsEmpty;
        }

        private void ValidateComponentTimeProfileAssignment(ElectronicComponent entity, ValidationResult validationResult)
        {
            // The name is taken from an expression, so the error key matches the model property
            // name that Validate maps back to a view-model property.
            string componentTimeProfileIdPropertyName =
                PropertyHelper.GetPropertyName<ElectronicComponent, int?>(em => em.ComponentTimeProfileId);

            // A profile set while freepass time profiles are disabled is rejected, and the method
            // returns at once, so this case reports only that one error.
            if (!entity.FreepassTimeProfileEnabled)
            {
                if (entity.ComponentTimeProfileId.HasValue)
                {
                    validationResult.PropertyValidationErrors.Add(
                        new PropertyValidationError(componentTimeProfileIdPropertyName,
                            ErrorMessages.ComponentTimeProfileNotAllowed));
                    return;
                }
            }

            // In Time or MediumTime freepass mode a profile is mandatory. For example,
            // FreepassTimeProfileEnabled true, mode MediumTime and no profile id adds the Required
            // error, while a set id adds nothing.
            if (entity.FreepassModeId == FreepassMode.Time ||
                entity.FreepassModeId == FreepassMode.MediumTime)
            {
                if (!entity.ComponentTimeProfileId.HasValue)
                {
                    validationResult.PropertyValidationErrors.Add(
                        new PropertyValidationError(componentTimeProfileIdPropertyName,
                            ErrorMessages.ComponentTimeProfileRequired));
                }
            }
        }
    }
}
