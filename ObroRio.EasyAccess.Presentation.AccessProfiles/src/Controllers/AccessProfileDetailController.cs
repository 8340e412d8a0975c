/*
 * Prepares the access-profile add/edit dialog on top of the shared detail controller. After the
 * base preparation, it treats the view model as an access-profile detail view model. It then seeds
 * default dates only when adding and sets the dialog title according to the mode. Finally it
 * starts a refresh through the view model's grid-refresh interface.
 */
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Access;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.Controllers
{
    [PhilosophySpecific]
    public class AccessProfileDetailController
        : DetailControllerBase<AccessProfileViewModelForDetail, AccessProfile>
    {
        public AccessProfileDetailController(IChildScopeManager scopeManger)
            : base(scopeManger)
        {
        }

        public override string ServiceName => "AccessProfileDetail";

        protected override void PrepareViewModel(
            ILifetimeScope lifetimeScope,
            INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            // Base preparation runs first, and the steps below then read IsAdding and
            // EntityViewModel on the prepared view model.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            var detailViewModel = viewModel as AccessProfileDetailViewModel;
            // Default dates are set only for a new profile, so an edited profile keeps its stored
            // dates.
            if (detailViewModel.IsAdding)
            {
                detailViewModel.EntityViewModel.SetDefaultDates();
            }

            // Adding uses the fixed add title, while editing passes the profile's Name as the
            // argument to the EditProfileTitle format string.
            detailViewModel.DialogTitle = detailViewModel.IsAdding
                ? AccessProfileStrings.AddProfileTitle
                : string.Format(
                    AccessProfileStrings.EditProfileTitle,
                    detailViewModel.EntityViewModel.Name);

            (viewModel as IRefreshableGrid).RefreshAsync();
        }
    }
}
