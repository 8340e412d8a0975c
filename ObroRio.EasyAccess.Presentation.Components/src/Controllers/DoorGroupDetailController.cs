/*
 * Prepares the door group add and edit dialog for the Focus philosophy. The base detail controller
 * prepares the view model first. This override then casts it to DoorGroupDetailViewModel,
 * initializes its editing collections and clears its info bar. Last, it sets the dialog title: the
 * add title when adding, otherwise the edit title formatted with the group's name.
 */
namespace ObroRio.EasyAccess.Presentation.Components.Controllers
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Common.Core.Exceptions;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Components.DoorGroup;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro;
    using ObroRio.EasyAccess.Presentation.Components.Views.FocusPro;

    using Autofac;

    [PhilosophySpecific(Philosophy.Focus)]
    public class DoorGroupDetailController : DetailControllerBase<DoorGroupViewModel, DoorGroup>
    {
        public DoorGroupDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public override string ServiceName => "DoorGroupDetail";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // Base preparation runs first, and the steps below work on the view model it leaves
            // behind.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // This is a direct cast, so any other view model type throws InvalidCastException here
            // instead of being skipped.
            var doorGroupDetailViewModel = (DoorGroupDetailViewModel)viewModel;
            doorGroupDetailViewModel.InitializeEditingCollections();
            doorGroupDetailViewModel.ClearInfoBar();
            // For example, editing a group named Lobby formats EditDoorGroupTitle with Lobby as
            // its first argument, while adding uses AddDoorGroupTitle unchanged.
            doorGroupDetailViewModel.DialogTitle = doorGroupDetailViewModel.IsAdding
                ? DoorGroupsStrings.AddDoorGroupTitle
                : string.Format(DoorGroupsStrings.EditDoorGroupTitle, doorGroupDetailViewModel.EntityViewModel.Name);
        }
    }
}
