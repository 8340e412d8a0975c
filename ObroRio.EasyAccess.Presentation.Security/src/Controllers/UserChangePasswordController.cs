/*
 * Controller exposed under the service name UserChangePassword. Its preparation step only checks
 * that the view model is a UserChangePasswordViewModel and throws ArgumentException otherwise,
 * ignoring the scope and the parameter.
 */
using System;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Security.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    public class UserChangePasswordController : ControllerBaseWithTheSameScope
    {
        public UserChangePasswordController(ILifetimeScope scope) : base(scope)
        {
        }

        public override string ServiceName
        {
            get { return "UserChangePassword"; }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // The type test is also false for null, so a null view model throws as well.
            if (!(viewModel is UserChangePasswordViewModel))
            {
                throw new ArgumentException("viewModel");
            }
        }
    }
}
