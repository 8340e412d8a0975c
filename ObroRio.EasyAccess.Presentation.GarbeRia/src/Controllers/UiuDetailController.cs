/*
 * Supplies the detail presenter for Uiu devices under the service name "UiuDetail". After the base
 * preparation, it asks a UiuDetailViewModel to initialize its data for editing.
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.Controllers
{
    using Autofac;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels;
    using System.ComponentModel;

    /// <summary>
    /// Uiu detail presenter
    /// </summary>
    public class UiuDetailController : DetailControllerBase<UiuDeviceViewModel, UiuDevice>
    {
        public override string ServiceName
        {
            get
            {
                return "UiuDetail";
            }
        }

        public UiuDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        { }

        protected override void PrepareViewModel(
            ILifetimeScope lifetimeScope,
            INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            // Base preparation runs first, so edit data is initialized on a view model the base
            // has already handled.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            var typedViewModel = viewModel as UiuDetailViewModel;

            // The as-cast yields null for any other view model type, and the null-conditional call
            // then skips initialization instead of throwing.
            typedViewModel?.InitializeDataForEdit();
        }
    }
}
