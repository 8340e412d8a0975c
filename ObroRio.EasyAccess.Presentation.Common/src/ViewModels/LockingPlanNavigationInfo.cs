/*
 * Carries a Philosophy, the IsGarbeRia flag and license info together; all three are set only in
 * the constructor and are read afterwards.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class LockingPlanNavigationInfo
    {
        public Philosophy Philosophy { get; private set; }

        public bool IsGarbeRia { get; private set; }

        public ILicenseInfo License { get; private set; }

        public LockingPlanNavigationInfo(
            Philosophy philosophy,
            bool isGarbeRia, 
            ILicenseInfo license)
        {
            Philosophy = philosophy;
            IsGarbeRia = isGarbeRia;
            License = license;
        }
    }
}
