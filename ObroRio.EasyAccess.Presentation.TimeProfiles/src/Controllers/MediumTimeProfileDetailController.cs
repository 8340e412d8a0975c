/*
 * Prepares the add/edit dialog for a medium time profile. It runs the base preparation, then
 * rejects any view model other than MediumTimeProfileDetailViewModel. Next it clears the info bar
 * and titles the dialog by whether the entity view model is new. Last, it reloads the entity with
 * its details.
 */
using System;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.MediumTimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Controllers
{
    [PhilosophySpecific]
    public class MediumTimeProfileDetailController
        : DetailControllerBase<MediumTimeProfileViewModel, MediumTimeProfile>
    {
        /// <summary>
        /// Fixed identifier returned by this controller.
        /// </summary>
        public override string ServiceName => "MediumTimeProfileDetail";

        public MediumTimeProfileDetailController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            // The base preparation runs first, so it is done even when the type check below
            // throws.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // Null for any other view model type; the check below keeps it from being used.
            var viewModelAsMediumTimeProfileModelViewModel = viewModel as MediumTimeProfileDetailViewModel;

            if (!(viewModel is MediumTimeProfileDetailViewModel))
            {
                throw new ArgumentException(nameof(viewModel));
            }

            viewModelAsMediumTimeProfileModelViewModel.ClearInfoBar();
            // The title comes from EntityViewModel.IsNew: a new entity gets the add title, an
            // existing one the edit title.
            viewModelAsMediumTimeProfileModelViewModel.DialogTitle =
                viewModelAsMediumTimeProfileModelViewModel.EntityViewModel.IsNew
                    ? MediumTimeProfileStrings.AddProfileTitle
                    : MediumTimeProfileStrings.EditProfileTitle;
            // Reloading runs only after the info bar and title have been set.
            viewModelAsMediumTimeProfileModelViewModel.ReloadEntityIncludingDetails();
        }
    }
}
