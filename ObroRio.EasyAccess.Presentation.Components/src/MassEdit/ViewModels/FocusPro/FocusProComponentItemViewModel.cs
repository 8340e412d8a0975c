/*
 * Defines an item view model for one FocusPro electronic component in the mass-edit grid. The
 * scalar properties read from the loaded entity and send edits to SetPropertyModification under a
 * specific modification type. Door groups and denied media are kept as pending "add" and "remove"
 * id sets. Each time either set changes, both sets are compared with the component's current ids,
 * and the add and remove modifications are rebuilt. SetMechatronic must run before any of the Set…
 * methods, because the current ids it stores are used by Except and Intersect.
 */
using System.Linq;

using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.FocusPro
{
    public class FocusProComponentItemViewModel : ElectronicComponentItemViewModel<FocusProMechatronicComponent>, IFocusProComponentItemViewModel
    {
        /// <summary>
        /// The four pending id arrays start empty and are never null, so the set operations below
        /// can use them directly.
        /// </summary>
        private int[] addedDoorGroups = new int[0];

        private int[] removedDoorGroups = new int[0];

        private int[] addedDeniedMedia = new int[0];

        private int[] removedDeniedMedia = new int[0];
        
        public int[] DoorGroups { get; private set; }
        
        public int[] DeniedMedia { get; private set; }

        public int BatteryOffStatusId 
        { 
            get => this.Entity.BatteryOffStatusId; 
            set
            {
                this.SetPropertyModification(ElectronicComponentModificationType.BatteryOffStatus, value);
            }
        }

        public bool SoundSignaling
        {
            get => this.Entity.SoundSignaling;
            set
            {
                this.SetPropertyModification(ElectronicComponentModificationType.SoundSignaling, value);
            }
        }

        public bool VisualSignaling
        {
            get => this.Entity.VisualSignaling;
            set
            {
                this.SetPropertyModification(ElectronicComponentModificationType.VisualSignaling, value);
            }
        }

        public int ValidationModeId
        {
            // A null validation mode on the entity reads as 1.
            get => this.Entity.ValidationModeId ?? 1;
            set
            {
                this.SetPropertyModification(ElectronicComponentModificationType.ValidationMode, value);
            }
        }

        public FocusProComponentItemViewModel(
            IFocusProElectronicComponentsMassEditValidator viewModelValidator,
            IEntityValidator<ElectronicComponent, int> validator)
            : base(viewModelValidator, validator)
        {
        }

        /// <summary>
        /// Replaces the whole pending add set instead of merging into it. Passing null clears it.
        /// </summary>
        public void SetDoorGroupsToAdd(int[] doorGroupIds)
        {
            this.addedDoorGroups = doorGroupIds ?? new int[0];
            SetDoorGroupsModifications();
        }

        public void SetDoorGroupsToRemove(int[] doorGroupIds)
        {
            this.removedDoorGroups = doorGroupIds ?? new int[0];
            SetDoorGroupsModifications();
        }

        public void SetMediaToDeny(int[] mediaIds)
        {
            this.addedDeniedMedia = mediaIds ?? new int[0];
            SetDeniedMediaModifications();
        }

        public void SetMediaToUndeny(int[] mediaIds)
        {
            this.removedDeniedMedia = mediaIds ?? new int[0];
            SetDeniedMediaModifications();
        }

        /// <summary>
        /// The pending id sets are cleared after the base initialization, so no earlier door group
        /// or media choice carries over.
        /// </summary>
        protected override void InitializeModifications()
        {
            base.InitializeModifications();

            this.addedDoorGroups = new int[0];
            this.removedDoorGroups = new int[0];
            this.addedDeniedMedia = new int[0];
            this.removedDeniedMedia = new int[0];
        }

        protected override void ResetModifications()
        {
            base.ResetModifications();

            this.addedDoorGroups = new int[0];
            this.removedDoorGroups = new int[0];
            this.addedDeniedMedia = new int[0];
            this.removedDeniedMedia = new int[0];
        }

        /// <summary>
        /// Missing id lists from the component become empty arrays, so the Except and Intersect
        /// calls below never receive null.
        /// </summary>
        public override void SetMechatronic(FocusProMechatronicComponent mechatronicComponent)
        {
            base.SetMechatronic(mechatronicComponent);
            this.DeniedMedia = mechatronicComponent.DeniedMedia ?? new int[0];
            this.DoorGroups = mechatronicComponent.DoorGroups ?? new int[0];
        }

        /// <summary>
        /// Uses the same rules as SetDoorGroupsModifications, applied to the denied media ids.
        /// </summary>
        private void SetDeniedMediaModifications()
        {
            int[] idsToAdd = this.addedDeniedMedia.Except(this.DeniedMedia).Except(this.removedDeniedMedia).ToArray();
            SetManyToManyModification(idsToAdd, ElectronicComponentModificationType.AddDeniedMedia);

            int[] idsToRemove = this.removedDeniedMedia.Intersect(this.DeniedMedia).ToArray();
            SetManyToManyModification(idsToRemove, ElectronicComponentModificationType.RemoveDeniedMedia);
        }

        /// <summary>
        /// Only real changes are emitted, and Except and Intersect also remove duplicate ids. For
        /// example, with current groups {1,2}, add {2,3,4} and remove {1,4,5}, the add list is {3}:
        /// 2 is already present, and 4 is also being removed, so removal wins. The remove list is
        /// {1}, because 4 and 5 are not current groups.
        /// </summary>
        private void SetDoorGroupsModifications()
        {
            int[] idsToAdd = this.addedDoorGroups.Except(this.DoorGroups).Except(this.removedDoorGroups).ToArray();
            SetManyToManyModification(idsToAdd, ElectronicComponentModificationType.AddDoorGroup);

            int[] idsToRemove = this.removedDoorGroups.Intersect(this.DoorGroups).ToArray();
            SetManyToManyModification(idsToRemove, ElectronicComponentModificationType.RemoveDoorGroup);
        }
    }
}
