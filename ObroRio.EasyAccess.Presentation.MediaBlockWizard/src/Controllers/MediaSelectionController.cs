/*
 * Controls the selection step of the media block wizard, with one controller registered for both
 * the "MediaSelection" and "BlockedMediaSummary" views. Preparation runs the base wizard setup
 * first, then resolves UnitOfWorkTracking from the same lifetime scope and sets NoTracking to
 * false, whereas the wizard host controller reports NoTracking as true.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.MediaBlockWizard.ViewModels;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Wizard;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard.Controllers
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediaSelectionController : WizardControllerBase
    {
        /// <summary>
        /// Both names map to this controller, and the view model switches on these same names in
        /// NavigatingTo.
        /// </summary>
        public override IEnumerable<string> ViewServiceNames => new List<string>() { "MediaSelection", "BlockedMediaSummary" };

        public override string ServiceName
        {
            get
            {
                return "MediaSelection";

            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel)
        {
            base.PrepareViewModel(lifetimeScope, viewModel);
            var unitOfWorkTracking = lifetimeScope.Resolve<UnitOfWorkTracking>();
            unitOfWorkTracking.NoTracking = false;
        }
    }
}
