/*
 * Builds on the item row so that an assigned component loses access for chosen media.
 * SetMechatronic stores the component's allowed media, and SetMediaToDisallow records which media
 * to drop. Only ids that are currently allowed become a single RemoveAllowedMedia modification.
 * ResetModifications also forgets the requested ids.
 */
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common
{
    public abstract class StandardAndFocusElectronicComponentItemViewModel<TMechatronic> : ElectronicComponentItemViewModel<TMechatronic>,
        IStandardAndFocusComponentItemViewModel
        where TMechatronic : MechatronicComponent, IAllowMediaMechatronicComponent
    {
        public int[] AllowedMedia
        {
            get { return this.allowedMedia; }
        }

        private int[] removeFromAllowedMedia = new int[0];
        private int[] allowedMedia = new int[0];

        public void SetMediaToDisallow(int[] mediaIds)
        {
            // A null argument is treated as an empty request, which removes any pending
            // RemoveAllowedMedia modification.
            removeFromAllowedMedia = mediaIds ?? new int[0];
            this.SetAllowedMediaModifications();
        }

        protected override void ResetModifications()
        {
            base.ResetModifications();
            removeFromAllowedMedia = new int[0];
        }

        public override void SetMechatronic(TMechatronic mechatronicComponent)
        {
            base.SetMechatronic(mechatronicComponent);
            // Runs after base.SetMechatronic, so the list is reset before the new allowed media
            // are stored. A null list becomes empty.
            allowedMedia = mechatronicComponent.AllowedMedia ?? new int[0];
        }

        private void SetAllowedMediaModifications()
        {
            this.Modifications.RemoveAll(m => m.ModificationType == ElectronicComponentModificationType.RemoveAllowedMedia);

            // Example: allowed media {3, 7} with disallow {7, 9} gives [7]. Disallow {9} gives an
            // empty result, so no modification is added, and the row stays unmodified unless it
            // has other entries.
            var mediaToAllow = removeFromAllowedMedia.Intersect(this.AllowedMedia).ToArray();
            if (mediaToAllow.Length > 0)
            {
                SetManyToManyModification(mediaToAllow, ElectronicComponentModificationType.RemoveAllowedMedia);
            }
        }
    }
}
