/*
 * Item row for focus pro components, where losing a medium is expressed by adding it to the
 * component's denied media rather than removing it from allowed media. SetMechatronic copies the
 * denied media and door groups, turning nulls into empty arrays. SetMediaToDeny records the
 * requested ids and rebuilds a single AddDeniedMedia modification from the ids that are not
 * already denied. Initializing or resetting modifications also forgets the requested ids.
 */
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.FocusPro
{
    public class FocusProComponentItemViewModel : ElectronicComponentItemViewModel<FocusProMechatronicComponent>, IFocusProComponentItemViewModel
    {
        public int[] DoorGroups { get; private set; }

        public int[] DeniedMedia { get; private set; }

        private int[] addedDeniedMedia = new int[0];

        public void SetMediaToDeny(int[] mediaIds)
        {
            // A null argument means deny nothing, which removes any pending AddDeniedMedia
            // modification.
            addedDeniedMedia = mediaIds ?? new int[0];
            SetDeniedMediaModifications();
        }

        protected override void InitializeModifications()
        {
            base.InitializeModifications();
            addedDeniedMedia = new int[0];
        }

        protected override void ResetModifications()
        {
            base.ResetModifications();
            addedDeniedMedia = new int[0];
        }

        public override void SetMechatronic(FocusProMechatronicComponent mechatronicComponent)
        {
            base.SetMechatronic(mechatronicComponent);
            // Set after base.SetMechatronic has reset the modifications, and used as the baseline
            // that SetDeniedMediaModifications compares against.
            DeniedMedia = mechatronicComponent.DeniedMedia ?? new int[0];
            DoorGroups = mechatronicComponent.DoorGroups ?? new int[0];
        }

        private void SetDeniedMediaModifications()
        {
            this.Modifications.RemoveAll(m => m.ModificationType == ElectronicComponentModificationType.AddDeniedMedia);

            // Except also drops duplicates. Example: denied media {4} with a request for {4, 5, 5}
            // gives [5]. A request for {4} gives nothing, so no modification is recorded.
            var mediaToDeny = addedDeniedMedia.Except(DeniedMedia).ToArray();
            if (mediaToDeny.Length > 0)
            {
                SetManyToManyModification(mediaToDeny, ElectronicComponentModificationType.AddDeniedMedia);
            }
        }
    }
}
