/*
 * Supplies the detail presenter for Vnt devices under the service name "VntDetail", the same name
 * the Vnt grid's edit command puts in its modal dialog message. After the base preparation, it
 * gives a VntDetailViewModel a dialog title built from a localized format string and the device
 * name.
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.Controllers
{
    using Autofac;
    using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia.Vnt;
    using ObroRio.EasyAccess.Data.Model.GarbeRia;
    using ObroRio.EasyAccess.Presentation.Common.Controllers;
    using ObroRio.EasyAccess.Presentation.Common.Modularity;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels;
    using System.ComponentModel;

    /// <summary>
    /// Vnt detail presenter
    /// </summary>
    public class VntDetailController : DetailControllerBase<VntDeviceViewModel, VntDevice>
    {
        public VntDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        { }

        public override string ServiceName
        {
            get
            {
                return "VntDetail";
            }
        }
        protected override void PrepareViewModel(
            ILifetimeScope lifetimeScope,
            INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            base.PrepareViewModel(lifetimeScope, viewModel, initializeParameter);

            var typedViewModel = viewModel as VntDetailViewModel;

            // Any other view model type casts to null and keeps whatever title it already had.
            if (typedViewModel != null)
            {
                // The entity's Name fills the placeholder in VntStrings.EditVntTitle, so a device
                // named Door1 gets that localized text with Door1 inserted.
                typedViewModel.DialogTitle = string.Format(VntStrings.EditVntTitle, typedViewModel.EntityViewModel.Name);
            }
        }
    }
}
