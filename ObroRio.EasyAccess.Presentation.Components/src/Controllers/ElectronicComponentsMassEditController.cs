/*
 * Prepares the electronic component mass edit dialog for Standard and Focus. When the dialog is
 * opened with a modal-dialog message that carries an array of components, that array is passed to
 * the view model's LoadData. This override never calls the base grid preparation, so it replaces
 * that preparation completely.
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
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
    using ObroRio.EasyAccess.Presentation.Components.Validators;

    using Autofac;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class ElectronicComponentsMassEditController : GridControllerBase
    {
        public ElectronicComponentsMassEditController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var localViewModel = viewModel as IElectronicComponentMassEditViewModel;
            var message = initializeParameter as OpenModalDialogMessage<ElectronicComponent[]>;

            // A wrong view model or parameter type is skipped silently, and nothing is loaded.
            if (localViewModel != null && message != null)
            {
                // The array is passed on as an IEnumerable of ElectronicComponent, so an empty
                // array still reaches LoadData.
                localViewModel.LoadData(message.Parameters);
            }
        }

        protected override bool NoTracking => false;

        public override string ServiceName => "ElectronicComponentsMassEdit";
    }
}
