/*
 * Tracks the media a Focus electronic component already denies and the media it is asked to deny,
 * and turns the difference into an AddDeniedMedia modification. SetMechatronic must run before
 * SetMediaToDeny, because the modification is computed against the denied media loaded there.
 */
namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Focus
{
    using System.Linq;

    using Common;

    using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Focus;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

    public class FocusComponentItemViewModel : StandardAndFocusElectronicComponentItemViewModel<FocusMechatronicComponent>,
                                               IFocusComponentItemViewModel
    {
        /// <summary>
        /// Requested ids to deny; cleared whenever the base modifications are initialized or reset.
        /// </summary>
        private int[] addedDeniedMedia = new int[0];
        private int[] deniedMedia = new int[0];

        public int[] DeniedMedia
        {
            get
            {
                return this.deniedMedia;
            }
        }

        public void SetMediaToDeny(int[] deniedMediaIds)
        {
            this.addedDeniedMedia = deniedMediaIds ?? new int[0];
            this.SetDeniedMediaModifications();
        }

        protected override void InitializeModifications()
        {
            base.InitializeModifications();

            this.addedDeniedMedia = new int[0];
        }

        protected override void ResetModifications()
        {
            base.ResetModifications();

            this.addedDeniedMedia = new int[0];
        }

        public override void SetMechatronic(FocusMechatronicComponent mechatronicComponent)
        {
            base.SetMechatronic(mechatronicComponent);

            this.deniedMedia = mechatronicComponent.DeniedMedia ?? new int[0];
        }

        private void SetDeniedMediaModifications()
        {
            // Removing earlier AddDeniedMedia entries first means repeated calls replace the
            // requested denial rather than stack it.
            this.Modifications.RemoveAll(m => m.ModificationType == ElectronicComponentModificationType.AddDeniedMedia);

            // Only ids not yet denied are kept: with denied {3, 5} and requested {5, 7} the result
            // is {7}, and when all are already denied no modification is added.
            var newDeniedMedia = this.addedDeniedMedia.Except(this.DeniedMedia).ToArray();

            if (newDeniedMedia.Length != 0)
            {
                this.SetManyToManyModification(
                    newDeniedMedia,
                    ElectronicComponentModificationType.AddDeniedMedia);
            }
        }
    }
}
