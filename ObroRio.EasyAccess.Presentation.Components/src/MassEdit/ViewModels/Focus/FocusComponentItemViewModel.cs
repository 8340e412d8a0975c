/*
 * Holds one focus component in a mass edit and turns requested denials and un-denials of media
 * into add and remove modifications for it. SetMechatronic records the media the component already
 * denies. SetMediaToDeny and SetMediaToUndeny each replace one pending id list, and then recompute
 * both modifications from the pending lists and that recorded set. InitializeModifications and
 * ResetModifications empty both pending lists after the base class has run.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Focus
{
    using System.Linq;

    using Data.DataLayer.Facades;
    using Data.Model.Components;
    using Data.ReadStore.Components.Models.MassEdit.Focus;
    using Data.WriteStore.Modifications.Components;

    using Presentation.Components.MassEdit.ViewModels.Common;
    using Presentation.Components.Validators.Focus;

    /// <summary>
    /// Represents a focus component.
    /// </summary>
    public class FocusComponentItemViewModel
        : StandardAndFocusElectronicComponentItemViewModel<FocusMechatronicComponent>, IFocusComponentItemViewModel
    {
        /// <summary>
        /// Gets blocked media medias.
        /// </summary>
        public int[] DeniedMedia => deniedMedia;

        /// <summary>
        /// Ids asked to be denied; each SetMediaToDeny call replaces this list rather than adding
        /// to it.
        /// </summary>
        private int[] addedDeniedMedia = new int[0];

        /// <summary>
        /// Ids asked to be un-denied; each SetMediaToUndeny call replaces this list.
        /// </summary>
        private int[] removedDeniedMedia = new int[0];

        /// <summary>
        /// Media the component already denies, set by SetMechatronic; until then it is empty, so no
        /// id counts as already denied.
        /// </summary>
        private int[] deniedMedia = new int[0];

        public FocusComponentItemViewModel(IFocusElectronicComponentsMassEditValidator viewModelValidator, IEntityValidator<ElectronicComponent, int> validator)
            : base(viewModelValidator, validator)
        {
        }

        /// <summary>
        /// Assigns specified blocked media.
        /// </summary>
        /// <param name="deniedMediaIds">The ids for blocked media.</param>
        public void SetMediaToDeny(int[] deniedMediaIds)
        {
            // Null counts as no ids, so the set operations in SetDeniedMediaModifications never
            // get null; both modifications are recomputed because each one reads both pending
            // lists.
            this.addedDeniedMedia = deniedMediaIds ?? new int[0];
            this.SetDeniedMediaModifications();
        }

        /// <summary>
        /// Un-assigns specified blocked media.
        /// </summary>
        /// <param name="deniedMediaIds">The ids for blocked media.</param>
        public void SetMediaToUndeny(int[] deniedMediaIds)
        {
            // Same null handling as SetMediaToDeny; the add modification is also recomputed,
            // because a removal overrides an addition of the same id.
            this.removedDeniedMedia = deniedMediaIds ?? new int[0];
            this.SetDeniedMediaModifications();
        }

        /// <inheritdoc/>
        protected override void InitializeModifications()
        {
            base.InitializeModifications();
            this.addedDeniedMedia = new int[0];
            this.removedDeniedMedia = new int[0];
        }

        /// <inheritdoc/>
        protected override void ResetModifications()
        {
            base.ResetModifications();
            this.addedDeniedMedia = new int[0];
            this.removedDeniedMedia = new int[0];
        }

        /// <inheritdoc/>
        public override void SetMechatronic(FocusMechatronicComponent mechatronicComponent)
        {
            base.SetMechatronic(mechatronicComponent);
            // Modifications already computed are not recomputed against this new baseline; only
            // later SetMediaToDeny or SetMediaToUndeny calls use it.
            this.deniedMedia = mechatronicComponent.DeniedMedia;
        }

        /// <summary>
        /// Sets modifications to indicate added or removed assignments.
        /// </summary>
        private void SetDeniedMediaModifications()
        {
            // An id that is both added and removed is dropped, and so is one the component already
            // denies; for example added {1,2,3}, removed {3} and denied {2} give {1}. Except also
            // drops duplicate ids.
            var added = this.addedDeniedMedia
                .Except(this.removedDeniedMedia)
                .Except(this.DeniedMedia)
                .ToArray();

            this.SetManyToManyModification(added, ElectronicComponentModificationType.AddDeniedMedia);

            // Only ids the component actually denies can be removed: removed {3,5} with denied
            // {2,3} gives {3}.
            var removed = this.removedDeniedMedia
                .Intersect(this.DeniedMedia)
                .ToArray();

            this.SetManyToManyModification(removed, ElectronicComponentModificationType.RemoveDeniedMedia);
        }
    }
}
