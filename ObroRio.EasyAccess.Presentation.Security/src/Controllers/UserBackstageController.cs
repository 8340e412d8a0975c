/*
 * Builds the backstage screen for the signed-in user. It loads that user with details into a user
 * view model and initializes two named child controllers, one for roles and one for the user
 * detail. Their views are then handed to the backstage view model. The children are initialized
 * before the base initialization and cleaned up before the base cleanup.
 */
namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    using System;
    using System.ComponentModel;

    using Autofac;

    using ObroRio.EasyAccess.Data.Model.Security;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Security.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Common.Services.Security;

    public class UserBackstageController : ControllerBaseWithTheSameScope
    {
        private readonly IController userRoleController;
        private readonly IController userDetailController;
        private readonly UserViewModel userViewModel;

        private readonly IUserManager userManager;
        private readonly ICurrentUserManager currentUserManager;

        public UserBackstageController(ILifetimeScope scope)
            : base(scope)
        {
            this.currentUserManager = scope.Resolve<ICurrentUserManager>();

            // These names match the ServiceName values of UserRoleController and
            // UserBackstageDetailController, so renaming either side breaks the lookup.
            this.userRoleController = scope.ResolveNamed<IController>("UserRole");
            this.userDetailController = scope.ResolveNamed<IController>("UserBackstageDetail");

            this.userManager = scope.Resolve<IUserManager>();
            this.userViewModel = scope.Resolve<UserViewModel>();
        }

        public override string ServiceName
        {
            get
            {
                return "UserBackstage";
            }
        }

        public override ILifetimeScope Initialize(object initializeParameter)
        {
            this.userRoleController.Initialize(null);

            // The user is always the current one; initializeParameter plays no part in choosing it
            // and is only passed on to the base.
            var entity = this.userManager.GetUserWithDetailsById(this.currentUserManager.GetCurrentUserId());

            this.userViewModel.SetEntity(entity);

            // The detail controller gets the view model's Id, read after SetEntity, inside a
            // message addressed by its own service name, not the entity object.
            OpenModalDialogMessage<UserViewModel> message = new OpenModalDialogMessage<UserViewModel>("UserBackstageDetail", this.userViewModel.Id);
            this.userDetailController.Initialize(message);

            return base.Initialize(initializeParameter);
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            if (!(viewModel is UserBackstageViewModel))
            {
                throw new ArgumentException("viewModel is not of type UserBackstageViewModel");
            }

            UserBackstageViewModel userBackstageViewModel = viewModel as UserBackstageViewModel;
            // The detail view goes in the first argument and the role view in the second; reading
            // View here assumes both children were initialized in Initialize.
            userBackstageViewModel.SetUserDetailViews(this.userDetailController.View, userRoleController.View);
        }

        public override void Cleanup()
        {
            // Both children are cleaned up before base.Cleanup, mirroring Initialize, where they
            // are set up before base.Initialize.
            this.userDetailController.Cleanup();
            userRoleController.Cleanup();
            base.Cleanup();
        }
    }
}
