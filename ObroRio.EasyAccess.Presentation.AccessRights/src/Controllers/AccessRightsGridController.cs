namespace ObroRio.EasyAccess.Presentation.AccessRights.Controllers
{
    using System.ComponentModel;

    using Autofac;

    using ObroRio.EasyAccess.Presentation.AccessRights.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Filters;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;

    /// <summary>
    /// The controller of the access rights.
    /// </summary>
    /// <seealso cref="GridControllerBase" />
    public class AccessRightsGridController : GridControllerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessRightsGridController"/> class.
        /// </summary>
        /// <param name="scopeManager">The scope manager.</param>
        public AccessRightsGridController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        /// <summary>
        /// Gets the Servicename
        /// </summary>
        public override string ServiceName => "AccessRightsGrid";

        /// <summary>
        /// Be used to initialize the viewmodel for receiving new value.
        /// </summary>
        /// <param name="lifetimeScope">The lifetimeScope.</param>
        /// <param name="viewModel">The viewModel.</param>
        /// <param name="initializeParameter">The initializeParameter.</param>
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // set filter
            if (initializeParameter is MediaComponentsFilter filter)
            {
                ((AccessRightsGridViewModel)viewModel).Filter = filter;
            }

            // The base runs after the filter is set, so anything it triggers on the view model
            // already sees the filter.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);
        }
    }
}
