namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Standard
{
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Data.Model.Media;
    using System.Linq;

    [PhilosophySpecific(Philosophy.Standard)]
    public class MediumManagementStatusAssignmentViewModel :
        ObroRio.EasyAccess.Presentation.Media.ViewModels.StandardAndFocus.MediumManagementStatusAssignmentViewModel
    {
        #region constructors

        public MediumManagementStatusAssignmentViewModel(
            IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
            IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            ILockingplanManager lockingplanManager,
            IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, peopleManager, jobManager,
                lockingplanManager, unitOfWork, uiServices)
        {
        }

        #endregion constructors

        #region overrides

		/// <summary>
		/// Removes the assigned mediums from the electronic component access profiles.
		/// </summary>
		protected override void RemoveAccessProfiles()
		{
			// Base removal runs first so the shared profiles are handled before the
			// standard-specific component profiles.
			base.RemoveAccessProfiles();

			// cast necessary as base class StandardAndFocus.MediumManagementStatusAssignmentViewModel cannot use derived entity StandardUseElectronicMedium
			var entity = this.Entity as StandardUseElectronicMedium;
			// Media that are not StandardUseElectronicMedium have no per-component profile
			// membership, so only the base removal applies.
			if (entity != null)
			{
				// remove junction to the electronic component of the passed medium
				var electronicComponents = ComponentsManagerStandardAndFocus.GetAllElectronicComponentForLockingPlanIncludingAllowedMedia();
				foreach (var electronicComponent in electronicComponents)
				{
					// Single throws if a component has zero or several profiles with owner type 2,
					// so every component must carry exactly one.
					var ap = electronicComponent.AllowedAccessProfiles.Single(e => e.OwnerTypeId == 2);
					// Removing a medium that is not assigned leaves the collection unchanged, and
					// no modification is recorded for that component.
					if (ap.AssignedMedia.Remove(entity))
					{
                        // Track changes to reference of media in AccessProfile to trigger jobs if necessary
                        JobTriggeringHandler.RemoveJobReferenceModification
                            (ap, e => e.AssignedMedia, entity.Id);
					}
                }
			}
		}

		#endregion overrides
	}
}
