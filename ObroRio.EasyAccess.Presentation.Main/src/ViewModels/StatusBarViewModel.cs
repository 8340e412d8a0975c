/*
 * Holds the current user name and locking plan number for the status bar, and raises a change
 * notification whenever either is set. The constructor rejects a null unit of work or user manager
 * and stores both.
 */
using System;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class StatusBarViewModel : ViewModelBase
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly ICurrentUserManager userManager;
        private string currentUserName;
        private string currentLockingPlanNumber;

        public StatusBarViewModel(IUnitOfWork unitOfWork, ICurrentUserManager userManager)
        {
            if (unitOfWork == null)
                throw new ArgumentNullException(nameof(unitOfWork));
            if (userManager == null)
                throw new ArgumentNullException(nameof(userManager));

            this.unitOfWork = unitOfWork;
            this.userManager = userManager;

            // Both strings start with this fixed text and keep it until a caller assigns the
            // properties.
            currentLockingPlanNumber = "0000 (hardcode)";
            currentUserName = "UserName (hardcode)";
        }

        public string CurrentUserName
        {
            get { return currentUserName; }
            set
            {
                currentUserName = value;
                RaisePropertyChanged(() => CurrentUserName);
            }
        }

        public string CurrentLockingPlanNumber
        {
            get { return currentLockingPlanNumber; }
            set
            {
                currentLockingPlanNumber = value;
                RaisePropertyChanged(() => CurrentLockingPlanNumber);
            }
        }
    }
}
