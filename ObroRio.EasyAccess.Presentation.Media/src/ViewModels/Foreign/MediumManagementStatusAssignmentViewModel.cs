/*
 * Foreign-philosophy overrides for changing a medium's management status. Both status behaviours
 * first run the base handling, ignore its result and return true. For a destroyed status, options,
 * depot and person are all cleared. For a lost status, what gets cleared depends on the status the
 * medium had originally. The status list is rebuilt from the media manager with one entry per
 * status.
 */
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Philosophy;


namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public class MediumManagementStatusAssignmentViewModel : Common.MediumManagementStatusAssignmentViewModel
    {
        public MediumManagementStatusAssignmentViewModel(
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            ILockingplanManager lockingplanManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices)
           : base(
            mediaManager,
            componentsManager,
            peopleManager,
            jobManager,
            lockingplanManager,
            unitOfWork,
            uiServices)
        {
        }

        protected override bool MediaOnStatusDestroyedBehavior()
        {
            // The base result is discarded, so this override returns true even if the base
            // returned false.
            base.MediaOnStatusDestroyedBehavior();
            ClearOptions();
            ClearDepot();
            ClearPerson();

            return true;

        }

        protected override bool MediaOnStatusLostBehavior()
        {
            base.MediaOnStatusLostBehavior();
            // Depot and Defect clear the depot, and HandedOver clears the person. Any other
            // original status throws InvalidEnumArgumentException, so marking a medium lost from
            // another status fails.
            switch (OriginalMediumManagementStatusIdId )
            {
                case MediaManagementStatus.Depot:
                case MediaManagementStatus.Defect:
                    ClearDepot();
                    break;
                case MediaManagementStatus.HandedOver:
                    ClearPerson();
                    break;
                default:
                    throw new  System.ComponentModel.InvalidEnumArgumentException();
            }
            return true;
        }

        protected override void InitStatusList()
        {
            // Cleared first so that rebuilding replaces the entries instead of appending to them.
            StatusList.Clear();
            var statuses = MediaManager.GetAllMediaManagementStatuses(false);

            foreach (var item in statuses)
            {
                StatusList.Add(
                    new MediaManagementStatusViewModel(
                        item.Id,
                        item.LocKeyCode));
            }
        }

        
        
    }
}
