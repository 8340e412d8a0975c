/*
 * Controller exposed under the service name SecondaryLogin. It prepares a SecondaryLoginViewModel
 * and rejects any other view model with an ArgumentException. When an initialize parameter is
 * given, it uses it to set the view model's IsChangeLockingPlanMode flag.
 */
using System;
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Security.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Security.Controllers
{
    public class SecondaryLoginController : ControllerBaseWithTheSameScope
    {
        public SecondaryLoginController(ILifetimeScope scope) : base(scope)
        {
        }

        public override string ServiceName
        {
            get { return "SecondaryLogin"; }
        }

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            var vm = viewModel as SecondaryLoginViewModel;

            if (vm == null)
            {
                throw new ArgumentException("viewModel");
            }

            if (initializeParameter != null)
            {
                // A non-null parameter must be a boxed bool, and any other type makes this cast
                // throw InvalidCastException.
                vm.IsChangeLockingPlanMode = (bool)initializeParameter;
            }
        }
    }
}
