/*
 * Controller for the wizard's start screen. It uses the InitialWizardScreen service name and
 * reports NoTracking as true; unlike the step controllers, it derives from ControllerBase and
 * leaves UnitOfWorkTracking alone.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.AccessProfileWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class InitialWizardScreenController : ControllerBase
    {
        public InitialWizardScreenController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName
        {
            get { return AccessProfileWizardViewNames.InitialWizardScreenView; }
        }

        protected override bool NoTracking
        {
            get { return true; }
        }
    }
}
