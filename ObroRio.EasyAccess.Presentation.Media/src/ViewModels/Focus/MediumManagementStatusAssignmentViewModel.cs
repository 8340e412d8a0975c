/*
 * Focus-edition status assignment that extends the shared steps for clearing access profiles and
 * unlocking a medium, adding Focus-specific cleanup after each base call has run.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Focus
{
    [PhilosophySpecific(Philosophy.Focus)]
    public class MediumManagementStatusAssignmentViewModel : StandardAndFocus.MediumManagementStatusAssignmentViewModel
    {
        public MediumManagementStatusAssignmentViewModel(
            IMediaManagerStandardAndFocus mediaManagerStandardAndFocus,
            IComponentsManagerStandardAndFocus componentsManagerStandardAndFocus,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            ILockingplanManager lockingplanManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices)
            : base(mediaManagerStandardAndFocus, componentsManagerStandardAndFocus, peopleManager, jobManager, lockingplanManager, unitOfWork, uiServices)
        {
        }

        protected override void RemoveAccessProfiles()
        {
            // The base removal runs first, so the allowed-component cleanup below adds to it
            // rather than replacing it.
            base.RemoveAccessProfiles();

            var focusMedia = Entity as StandardUseElectronicMedium;
            // Entities that are not StandardUseElectronicMedium keep only the base behaviour.
            if (focusMedia == null)
            {
                return;
            }

            // Single throws unless exactly one access profile has OwnerTypeId 1, so the medium
            // must carry exactly one such profile before this is called.
            var accessProfile = focusMedia.AccessProfiles.Single(ap => ap.OwnerTypeId == 1);
            accessProfile.AllowedComponents.Clear();  
        }

        protected override void MediaOnUnlockingProcess()
        {
            base.MediaOnUnlockingProcess();
            // Runs after the base unlocking steps, so the medium is also taken off the denied
            // lists.
            this.RemoveFromDeniedLists();
        }
    }
}
