/*
 * Prepares the add/edit dialog for a component time profile. After the base preparation, it
 * requires a ComponentTimeProfileDetailViewModel. It then clears the info bar, picks the dialog
 * title from IsAdding and finally reloads the entity with its details.
 */
using System;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.ComponentTimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Controllers
{
    [PhilosophySpecific]
    public class ComponentTimeProfileDetailController
        : DetailControllerBase<ComponentTimeProfileViewModel, ComponentTimeProfile>
    {
        public ComponentTimeProfileDetailController(
            IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        /// <summary>
        /// Fixed identifier returned by this controller.
        /// </summary>
        public override string ServiceName => "ComponentTimeProfileDetail";

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            // The base call runs before the type check, so base preparation has already happened
            // even when the check below throws.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // The as-cast gives null for any other view model type; the check that follows stops
            // that null from being dereferenced.
            var viewModelAsTimeProfileModelViewModel = viewModel as ComponentTimeProfileDetailViewModel;

            if (!(viewModel is ComponentTimeProfileDetailViewModel))
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            // Clears the info bar first, so the dialog does not open showing messages left over
            // from an earlier use of the view model.
            viewModelAsTimeProfileModelViewModel.ClearInfoBar();

            // When IsAdding is true the add title is used, otherwise the edit title.
            viewModelAsTimeProfileModelViewModel.DialogTitle =
                viewModelAsTimeProfileModelViewModel.IsAdding
                    ? ComponentTimeProfileStrings.AddComponentTimeProfileTitle
                    : ComponentTimeProfileStrings.EditComponentTimeProfileTitle;

            // Reloading comes last, after the info bar and title are set.
            viewModelAsTimeProfileModelViewModel.ReloadEntityIncludingDetails();
        }
    }
}
