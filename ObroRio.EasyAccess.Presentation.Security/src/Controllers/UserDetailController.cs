/*
 * Controller for the user detail dialog, exposed as UserDetail. It runs the generic detail
 * preparation and then sets the dialog title: a fixed add-user title while adding, otherwise the
 * edit title formatted with the user's full name.
 */
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Common.Localization.Presentation.Users;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Security.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    public class UserDetailController : DetailControllerBase<UserViewModel, User>
    {
        public UserDetailController(IChildScopeManager scopeManger)
            : base(scopeManger)
        {
            
        }

        public override string ServiceName
        {
            get { return "UserDetail"; }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            // Base preparation runs first so that IsAdding and EntityViewModel are read only after
            // it has finished.
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            // A direct cast, so a view model of any other type throws InvalidCastException after
            // the base step has already run.
            var detailViewModel = (UserDetailViewModel)viewModel;
            detailViewModel.DialogTitle = detailViewModel.IsAdding ? UsersStrings.AddUserTitle :
                string.Format(UsersStrings.EditUserTitle, detailViewModel.EntityViewModel.CompleteName);
        }
    }
}
