/*
 * Runs the entry point detail dialog in a child scope managed by the detail controller base. The
 * base prepares the view model first; the override then reads the add or edit mode and the entity
 * to build the title, and starts a refresh of the component grid. That refresh is called without
 * await, so loading can still be running after this method returns.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Components.EntryPoint;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.Views;

    using Autofac;

    /// <summary>
    /// The controller is registered only under the Standard and Focus philosophies.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class EntryPointDetailController : DetailControllerBase<EntryPointEntryPointComponentsViewModel, EntryPoint>
    {
        public EntryPointDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        /// <summary>
        /// The override is sealed, so subclasses keep this service name.
        /// </summary>
        public sealed override string ServiceName => "EntryPointDetail";

        /// <summary>
        /// Sets the dialog title from add or edit mode, then loads the entry point's component
        /// grid.
        /// </summary>
        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // The base runs first so the state read below is already prepared.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // The same instance is also used below as the refreshable grid, so one object carries
            // both the title and the component rows.
            var v = viewModel as EntryPointDetailViewModel;
            // When editing, the header shows the entry point's property name, or an empty string
            // when that name is null.
            v.DialogTitle = v.IsAdding
                                ? EntryPointsStrings.EntryPointAddFormHeader
                                : string.Format(EntryPointsStrings.EntryPointEditFormHeader, ((IEditableEntityWithHierarchyViewModel)v.EntityViewModel.EntryPointViewModel).PropertyName ?? string.Empty);

            (viewModel as IRefreshableGrid).RefreshAsync(null);
        }
    }
}
