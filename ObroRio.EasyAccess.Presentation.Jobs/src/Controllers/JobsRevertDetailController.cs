/*
 * Sets up the job revert dialog's view model. The initialize parameter must be a modal dialog
 * message carrying a job transfer view model. That view model becomes the dialog's entity, and
 * then the view model is initialized, its info bar cleared and its localized title set.
 */
using System;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Jobs.ViewModels;
using Autofac;
using System.ComponentModel;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;

namespace ObroRio.EasyAccess.Presentation.Jobs.Controllers
{
    public class JobsRevertDetailController
    : DetailControllerBase<JobTransferViewModel, Transfer>
    {
        #region Constructors

        public JobsRevertDetailController(IChildScopeManager scopeManager)
            : base(scopeManager) {}
        
        #endregion

        #region Overrides of DetailControllerBase

        public override string ServiceName => "JobsRevertDetail";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var dialogMessage = initializeParameter as OpenModalDialogMessage<JobTransferViewModel>;
            // A null or differently typed parameter throws here, and this override never calls the
            // base preparation.
            if (null == dialogMessage)
                throw new ArgumentException("initializeParameter");

            // A direct cast, so a view model of another type throws InvalidCastException rather
            // than being skipped as the grid controllers do.
            var jobvm = (JobsRevertDetailViewModel) viewModel;
            jobvm.EntityViewModel = dialogMessage.Parameters;
            // The entity is assigned before initialization, and the info bar and title are set
            // only after it.
            jobvm.InitializeViewModel();
            jobvm.ClearInfoBar();
            jobvm.DialogTitle = JobsStrings.JobsRevertDialogTitle;
        }

        #endregion
    }
}
