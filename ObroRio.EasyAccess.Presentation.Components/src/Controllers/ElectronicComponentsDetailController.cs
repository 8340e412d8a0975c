/*
 * Prepares the electronic component detail dialog for Standard and Focus. After base preparation,
 * it initializes the view model when that view model derives from
 * ElectronicComponentDetailViewModelBase. When the view is an ElectronicComponentsDetailView, it
 * also selects the first tab, so each preparation opens the dialog on that tab.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Validators;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Views.FocusPro;

    using Autofac;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Core.Native;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class ElectronicComponentsDetailController : DetailControllerBase<ElectronicComponentViewModelForDetailBase, ElectronicComponent>
    {
        public ElectronicComponentsDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName => "ElectronicComponentsDetail";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // Base preparation runs first. A view model of another type is then skipped by the
            // null-conditional call rather than throwing.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
            (viewModel as ElectronicComponentDetailViewModelBase)?.InitializeViewModel();
            // The tab control is cast to the DevExpress SelectorBase type to set SelectedIndex to
            // 0, which selects the first tab even if another was selected before.
            if (View is ElectronicComponentsDetailView electronicComponentsDetailView)
            {
                ((SelectorBase<DXTabControl, DXTabItem>)electronicComponentsDetailView.TabControl).SelectedIndex = 0;
            }
        }
    }
}
