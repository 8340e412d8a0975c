/*
 * Wraps one mechatronic component as an editable row and records pending edits to its electronic
 * component as a list of typed modifications. Subclasses add entries through
 * SetManyToManyModification, and IsModified reports whether any exist. ReturnModificationsPackage
 * bundles them with the component id and timestamp for saving. SetMechatronic swaps in a new
 * entity and resets the list, and ResetModifications writes each recorded original value back onto
 * the entity before clearing. The location properties read the entry point's door, room and
 * hierarchy names.
 */
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Components.Mappers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Collections.Generic;
using System.Numerics;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common
{
    using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;

    public abstract class ElectronicComponentItemViewModel<TMechatronic> : EntityViewModel, IElectronicComponentItemViewModel
        where TMechatronic : MechatronicComponent
    {
        /// <summary>
        /// Shared by every subclass through the Modifications property, which hands out this same
        /// list, so entries a subclass adds or removes are the ones IsModified and
        /// ReturnModificationsPackage see.
        /// </summary>
        private readonly List<ElectronicComponentModification> modifications = new List<ElectronicComponentModification>();

        protected List<ElectronicComponentModification> Modifications
        {
            get { return modifications; }
        }

        /// <summary>
        /// Must be set, through SetMechatronic, before Id, CylinderCode or
        /// ReturnModificationsPackage are read, because they dereference Entity.ElectronicComponent
        /// without a null check.
        /// </summary>
        public TMechatronic Entity { get; set; }


        public override int Id
        {
            get { return this.Entity.ElectronicComponent.Id; }
        }

        /// <summary>
        /// True as soon as one modification is recorded, and the wizard's EndEdit packages only
        /// items for which this is true.
        /// </summary>
        public bool IsModified
        {
            get { return Modifications.Count > 0; }
        }

        public int CylinderCode
        {
            get { return this.Entity.ElectronicComponent.CylinderCode; }
        }

        public string DoorNumber
        {
            // With no entry point, door and room give an empty string while the three hierarchy
            // names below give null.
            get { return this.Entity.EntryPoint != null ? this.Entity.EntryPoint.DoorNumber : string.Empty; }
        }

        public string RoomDescription
        {
            get { return this.Entity.EntryPoint != null ? this.Entity.EntryPoint.RoomName : string.Empty; }
        }

        public string PropertyName
        {
            // Hierarchy levels 0, 1 and 2 feed PropertyName, BuildingName and FloorName in that
            // order.
            get { return this.Entity.EntryPoint != null ? HierarchyHelper.GetHierarchyNameAtLevel(this.Entity.EntryPoint, 0) : null; }
        }

        public string BuildingName
        {
            get { return this.Entity.EntryPoint != null ? HierarchyHelper.GetHierarchyNameAtLevel(this.Entity.EntryPoint, 1) : null; }
        }

        public string FloorName
        {
            get { return this.Entity.EntryPoint != null ? HierarchyHelper.GetHierarchyNameAtLevel(this.Entity.EntryPoint, 2) : null; }
        }

        public void RevertChanges()
        {
            ResetModifications();
        }

        public void RevertChange(string propertyPath, bool validation)
        {
        }

        public EntityModificationsPackage ReturnModificationsPackage()
        {
            // The component timestamp goes in as a BigInteger next to the id, and the list is
            // copied to an array, so later edits to the list do not change a package already
            // returned.
            return new EntityModificationsPackage(
                Id,
                new BigInteger(Entity.ElectronicComponent.Timestamp),
                Modifications.ToArray());
        }

        /// <summary>
        /// The entity is assigned first because InitializeModifications, through
        /// ResetModifications, writes original values back onto Entity.ElectronicComponent.
        /// </summary>
        public virtual void SetMechatronic(TMechatronic mechatronicComponent)
        {
            this.Entity = mechatronicComponent;
            this.InitializeModifications();
        }

        protected virtual void InitializeModifications()
        {
            this.ResetModifications();
        }

        /// <summary>
        /// Only modifications whose type maps to a non-blank property path are rolled back on the
        /// entity; every entry is removed from the list either way.
        /// </summary>
        protected virtual void ResetModifications()
        {
            foreach (var modification in modifications)
            {
                var property = ComponentEntityPropertyMapper.GetModificationPropertyPath(modification.ModificationType);
                if (!string.IsNullOrWhiteSpace(property))
                {
                    ReflectionHelper.SetPropertyPathValue(Entity.ElectronicComponent, property, modification.OriginalValue);
                }
            }

            modifications.Clear();
        }

        /// <summary>
        /// Any earlier entry of the same type is dropped first, so at most one modification per
        /// type exists and the latest call wins. Its original value is null.
        /// </summary>
        protected void SetManyToManyModification(int[] newValue, ElectronicComponentModificationType modificationType)
        {
            modifications.RemoveAll(m => m.ModificationType == modificationType);
            modifications.Add(new ElectronicComponentModification(newValue, null, modificationType));
        }

        #region IValidatingViewModel

        /// <summary>
        /// Items of this type report valid with no messages, so the wizard's ValidateItems counts
        /// none of them as invalid.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        public bool IsValid
        {
            get { return true; }
        }

        public void SetValidationMessage(string property, string message)
        {
        }

        public void AppendValidationMessage(string property, string message)
        {
        }

        public void DeleteValidationMessages(string property)
        {
        }

        public string this[string columnName]
        {
            get { return string.Empty; }
        }

        public string Error
        {
            get { return string.Empty; }
        }
        #endregion
    }
}
