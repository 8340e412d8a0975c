/*
 * Prepares the hierarchy edit dialog. After base preparation, it requires a
 * HierarchyEditViewModel. It then resolves the data-holding HierarchyViewModel from the working
 * scope by a name built from ServiceName, attaches it as the entity view model and loads the data.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System;
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Views;

    using Autofac;

    public class HierarchyEditController : ControllerBase
    {
        /// <summary>
        /// This name is also the prefix of a named registration: the resolution below looks up the
        /// key HierarchyEdit.EntityViewModel.
        /// </summary>
        public override string ServiceName => "HierarchyEdit";

        protected override bool NoTracking => false;

        public HierarchyEditController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(
            ILifetimeScope lifetimeScope,
            INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // View Model to edit
            var hierarchyEditViewModel = viewModel as HierarchyEditViewModel;

            // Any other view model type stops preparation with an ArgumentException, so the
            // earlier 'as' result is non-null past this point.
            if (!(viewModel is HierarchyEditViewModel))
            {
                throw new ArgumentException("viewModel");
            }

            // Passive viewModel holding the data
            var hierarchyViewModel =
                ComponentResolver.ResolveNamed<HierarchyViewModel>(
                    this.WorkingScope, ServiceName + ".EntityViewModel");

            hierarchyEditViewModel.EntityViewModel = hierarchyViewModel;

            hierarchyEditViewModel.LoadData();
        }
    }
}
