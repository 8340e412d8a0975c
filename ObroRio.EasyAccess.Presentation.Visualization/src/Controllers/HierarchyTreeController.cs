/*
 * Controller for the hierarchy tree: it passes its scope manager to ControllerBase, names its
 * service "HierarchyTree", sets NoTracking to true, and after the base preparation requires the
 * prepared view model to be a HierarchyTreeViewModel.
 */
using System;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Visualization.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.Controllers
{
    public class HierarchyTreeController : ControllerBase
    {
        public HierarchyTreeController(IChildScopeManager lifetimeScope) :
           base(lifetimeScope)
        { }

        public override string ServiceName
        {
            get { return "HierarchyTree"; }
        }
        protected override bool NoTracking
        {
            get
            {
                return true;
            }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // The base preparation has already run when this check fails, so anything it did stays
            // done. A null viewModel also fails the is test and throws.
            if (!(viewModel is HierarchyTreeViewModel))
                throw new ArgumentException("viewModel");
        }
    }
}
