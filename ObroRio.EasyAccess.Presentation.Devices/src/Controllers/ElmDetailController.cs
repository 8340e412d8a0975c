/*
 * Prepares the detail dialog for an ELM device. After the base preparation runs, it sets the
 * dialog title according to whether the entry is being added or edited, and then starts a refresh
 * of the view model.
 */
using System.ComponentModel;
using Autofac;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Devices.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Devices.Controllers
{
    public class ElmDetailController : DetailControllerBase<ElmDeviceViewModel, ElmDevice>
    {
        public ElmDetailController(IChildScopeManager scopeManager)
            : base(scopeManager)
        {
        }

        public override string ServiceName => "ElmDetail";

        protected override void PrepareViewModel(INotifyPropertyChanged viewModel,
            object initializeParameter)
        {
            base.PrepareViewModel(viewModel, initializeParameter);

            // Preparation expects an ElmDetailViewModel here; the title and the refresh both
            // depend on that cast.
            var castedViewModel = viewModel as ElmDetailViewModel;
            // IsAdding chooses the header: when true, the add-form header is used, and otherwise
            // the edit-form header.
            castedViewModel.DialogTitle = (viewModel as ElmDetailViewModel).IsAdding
                ? global::ObroRio.EasyAccess.Common.Localization.Presentation.Devices.DevicesStrings.ElmAddFormHeader
                : global::ObroRio.EasyAccess.Common.Localization.Presentation.Devices.DevicesStrings.ElmEditFormHeader;

            // The refresh is not awaited, so preparation returns while loading is still running.
            castedViewModel.RefreshAsync();
        }
    }
}
