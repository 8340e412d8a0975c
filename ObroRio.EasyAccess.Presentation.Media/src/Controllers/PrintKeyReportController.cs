using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using ObroRio.EasyAccess.Reporting.Services;
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Media.Controllers
{
    /// <summary>
    /// Controller for printing key reports that passes the IKeyReport array from the dialog-opening
    /// message into a PrintKeyReportViewModel; unlike the other controllers here that override
    /// NoTracking, it returns true.
    /// </summary>
    public class PrintKeyReportController : ControllerBase
    {
        public PrintKeyReportController(IChildScopeManager scopeManager) : base(scopeManager)
        {
        }

        public sealed override string ServiceName => "PrintKeyReport";

        protected override bool NoTracking => true;

        protected override void PrepareViewModel(ILifetimeScope lifetimeScope, INotifyPropertyChanged viewModel, object initializeParameter)
        {
            // A mismatch on either side, wrong message type or wrong view model, ends preparation
            // silently without initializing data.
            if (!(initializeParameter is OpenModalDialogMessage<IKeyReport[]> message) ||
                !(viewModel is PrintKeyReportViewModel printKeyReportViewModel))
            {
                return;
            }

            printKeyReportViewModel.InitializeData(message.Parameters);
        }
    }
}
