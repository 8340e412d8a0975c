/*
 * Adds FocusPro-specific steps to the common management-status assignment. Marking a medium
 * destroyed strips its access profiles, options, denied-list entries and depot. Delivering a
 * medium that was originally destroyed takes it off the denied lists. ClearOptions and
 * RemoveAccessProfiles first run their base versions and then reset fields that exist only on
 * FocusPlusElectronicMedium or StandardUseElectronicMedium entities.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;


namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumManagementStatusAssignmentViewModel : Common.MediumManagementStatusAssignmentViewModel
    {
        public MediumManagementStatusAssignmentViewModel(IMediaManager mediaManager,
                                                         IComponentsManager componentsManager,
                                                         IPeopleManager peopleManager,
                                                         IJobManager jobManager,
                                                         ILockingplanManager lockingplanManager,
                                                         IUnitOfWorkService unitOfWork,
                                                         IUiServicesFacade uiServices)
            : base(mediaManager, componentsManager, peopleManager, jobManager, lockingplanManager, unitOfWork, uiServices)
        {
        }

        protected override bool MediaOnStatusDestroyedBehavior()
        {
            // The base result is ignored: this override always performs the cleanup and returns
            // true.
            base.MediaOnStatusDestroyedBehavior();

            RemoveAccessProfiles();
            ClearOptions();
            RemoveFromDeniedLists();
            ClearDepot();

            return true;
        }

        protected override bool MediaOnStatusDeliveredBehavior()
        {
            // A false result from the base stops delivery handling before any denied-list change.
            if (!base.MediaOnStatusDeliveredBehavior())
            {
                return false;
            }

            // Compares with the status the medium had when loaded, not the one being assigned.
            if (OriginalMediumManagementStatusIdId == MediaManagementStatus.Destroyed)
            {
                RemoveFromDeniedLists();
            }

            return true;
        }

        protected override void ClearOptions()
        {
            base.ClearOptions();

            // Other entity types get only the base clearing.
            var fpepm = Entity as FocusPlusElectronicMedium;
            if (fpepm != null)
            {
                fpepm.HasCommunicationFunction = false;
                // Only the active flags of the start and end dates are switched off; the dates
                // themselves are kept.
                fpepm.StartDate.IsActive = false;
                fpepm.EndDate.IsActive = false;
                fpepm.DoesCollectBatteryStatus = false;
                fpepm.DoesCollectEvents = false;
                fpepm.ValidationActive = false;
            }
        }

        protected override void RemoveAccessProfiles()
        {
            base.RemoveAccessProfiles();

            var se = Entity as StandardUseElectronicMedium;
            if (se == null)
            {
                return;
            }

            se.AccessProfiles.Clear();
            // Occupied blocks are reset to 0 to match the emptied profile list; a medium without
            // capacity data is skipped.
            if (se.MediumCapacity != null)
            {
                se.MediumCapacity.OccupiedBlocks = 0;
            }
        }
    }
}
