/*
 * Prepares the mechanical component add and edit dialog for Standard and Focus. After base
 * preparation, it loads entry points into the view model. It then sets the dialog title: the add
 * title when adding, otherwise the edit title formatted with the mechanical component's position.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Components.MechanicalComponent;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Views;

    using Autofac;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MechanicalComponentsDetailController : DetailControllerBase<MechanicalComponentsViewModelForDetailBase, MechanicalComponent>
    {
        public MechanicalComponentsDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "MechanicalComponentsDetail";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            (viewModel as MechanicalComponentsDetailViewModelBase)?.LoadEntryPoints();
            // The entry point load above uses a null-conditional call, but the title code below
            // uses the cast result directly, so the view model must derive from
            // MechanicalComponentsDetailViewModelBase.
            var viewModelBase = viewModel as MechanicalComponentsDetailViewModelBase;
            // For example, editing the component at position 12 formats
            // EditMechanicalComponentTitle with 12 as its argument, while adding uses
            // AddMechanicalComponentTitle unchanged.
            viewModelBase.DialogTitle = viewModelBase.IsAdding
                ? MechanicalComponentStrings.AddMechanicalComponentTitle
                : string.Format(MechanicalComponentStrings.EditMechanicalComponentTitle, viewModelBase.EntityViewModel.MechanicalComponentViewModel.Position);
        }
    }
}
