/*
 * Wraps a LockingPlanInfo for binding, exposing its id, its name, a display form of its number and
 * its import state, and comparing its id with the current user's locking-plan id. Setters write
 * through to the wrapped object and raise change notifications. IsCurrentLockingPlan is computed
 * on each read and raises no event of its own, so the owner calls RefreshCurrent after the current
 * plan changes.
 */
using System;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
    public class LockingPlanInfoViewModel : ViewModelBase
    {
        private readonly ICurrentUserManager userManager;
        private readonly LockingPlanInfo lockingPlanInfo;

        public LockingPlanInfoViewModel(ICurrentUserManager userManager, LockingPlanInfo lockingPlanInfo)
        {
            if (userManager == null)
                throw new ArgumentNullException("userManager");

            if (lockingPlanInfo == null)
                throw new ArgumentNullException("lockingPlanInfo");

            this.userManager = userManager;
            this.lockingPlanInfo = lockingPlanInfo;
        }

        public int Id
        {
            get { return lockingPlanInfo.Id; }
        }

        public string LockingPlanNumber
        {
            // A plan that is not imported gets an "F" prefix, so number 123 reads "F123" and an
            // imported plan reads "123". The setter stores the raw value, so setting "123" on a
            // foreign plan reads back as "F123".
            get { var newNumber = lockingPlanInfo.IsImported ?  string.Empty : "F";  
                return string.Format("{0}{1}", newNumber, lockingPlanInfo.LockingPlanNumber); }
            set
            {
                lockingPlanInfo.LockingPlanNumber = value;
                RaisePropertyChanged(() => LockingPlanNumber);
            }
        }

        public string Name
        {
            get { return lockingPlanInfo.Name; }
            set
            {
                lockingPlanInfo.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public bool IsCurrentLockingPlan
        {
            get { return Id == userManager.GetCurrentLockingplanId(); }
        }

        public bool IsForeignLockingPlan
        {
            // This is the inverse of IsImported, so every plan it marks as foreign shows the "F"
            // prefix on its number.
            get { return !lockingPlanInfo.IsImported; }
        }

        internal void RefreshCurrent()
        {
            RaisePropertyChanged(() => IsCurrentLockingPlan);
        }
    }
}
