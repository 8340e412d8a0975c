/*
 * Prepares the electronic components grid for Standard and Focus. If the grid is opened with an
 * ElectronicComponentFilter and the view model is an ElectronicComponentsGridViewModelBase, the
 * filter is stored in the grid's Focus property before base preparation runs. Otherwise base
 * preparation runs with nothing set.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using Autofac;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Filters;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Components.Validators;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class ElectronicComponentsGridController : GridControllerBase
    {
        public ElectronicComponentsGridController(IChildScopeManager scopeManger)
            : base(scopeManger)
        {
        }

        public override string ServiceName => "ElectronicComponentsGrid";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var filter = initializeParameter as ElectronicComponentFilter;
            var grid = viewModel as ElectronicComponentsGridViewModelBase;
            // Both conditions must hold: a null parameter, a parameter of another type or another
            // view model type leaves Focus unchanged.
            if (filter != null && grid != null)
            {
                grid.Focus = filter;
            }

            // The base call comes after the filter is assigned, so base preparation sees Focus
            // already set.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
        }
    }
}
