/*
 * Prepares the full job transfer dialog. When the dialog is opened with a modal-dialog message
 * that carries an array of electronic components, those components go to the view model as its
 * preselection, and then the view model initializes its data. Any other view model type or
 * parameter type is ignored, and the view model is left untouched.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Components.Validators;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;

    using Autofac;

    public class ComponentsFullJobsTransferController : ControllerBaseWithChildScope
    {
        public ComponentsFullJobsTransferController(ILifetimeScope scope) : base(scope)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var componentsFullJobsTransferViewModel = viewModel as ComponentsFullJobsTransferViewModel;
            var messageParameterInstance = initializeParameter as OpenModalDialogMessage<ElectronicComponent[]>;

            // A mismatched view model or parameter type makes the 'as' cast yield null, and
            // returning here skips all setup without throwing.
            if (componentsFullJobsTransferViewModel == null || messageParameterInstance == null)
            {
                return;
            }

            // The preselection is handed over before InitializeData is called.
            componentsFullJobsTransferViewModel.SetPreselectedComponents(messageParameterInstance.Parameters);
            componentsFullJobsTransferViewModel.InitializeData();
        }

        /// <summary>
        /// Tracking stays enabled here, whereas DuplicateComponentsDetailController turns it off.
        /// </summary>
        protected override bool NoTracking => false;

        public override string ServiceName => "ComponentsFullJobsTransfer";
    }
}
