/*
 * Loads system-type log entries into a grid of SystemLogViewModel rows. LoadData asks the logging
 * manager for LogType.SystemLog entries and wraps each through CreateEmptyViewModel. A failed load
 * sends an error info bar whose retry is tied to the name "SystemLogGrid". The constructor
 * registers the shell's export and print preview commands and a RefreshLogsMessage handler.
 * Cleanup unregisters the commands at the end of the grid's life.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Localization.Presentation.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Logging.ViewModels
{
    public sealed class SystemLogGridViewModel : GridViewModelWithTheSameScope<SystemLogViewModel, LogEntry>
    {
        private readonly IShellCommands shellCommands;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly ILoggingManager loggingManager;

        public SystemLogGridViewModel(ILoggingManager loggingManager, IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices, IShellCommands shellCommands, ILogger logger)
            : base(uiServices, shellCommands, logger)
        {
            // The null checks come after the base constructor and before any registration with the
            // shell or the messenger.
            if (loggingManager == null) throw new ArgumentNullException("loggingManager");
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (shellCommands == null) throw new ArgumentNullException("shellCommands");

            this.loggingManager = loggingManager;
            this.unitOfWork = unitOfWork;
            this.shellCommands = shellCommands;

            // The shell's export and print commands act on this grid until Cleanup releases them.
            this.shellCommands.ExportGridToXlsCommand.RegisterCommand(new SafeRelayCommand(DoExportGridToXls, CanExecute));
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(new SafeRelayCommand(DoPrintPreview, CanExecute));

            // Any RefreshLogsMessage reloads this grid asynchronously, no matter which log
            // changed.
            MessengerInstance.Register<RefreshLogsMessage>(this, RefreshLogs);
        }

        public override ICommand LeftMouseDoubleClickCommand
        {
            get
            {
                // Null means no command handles a row double-click.
                return null;
            }
        }

        public override void Cleanup()
        {
            // Base cleanup runs first, then the two shell commands registered in the constructor
            // are released.
            base.Cleanup();

            shellCommands.ExportGridToXlsCommand.UnregisterCommand();
            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
        }

        private void RefreshLogs(RefreshLogsMessage _)
        {
            RefreshAsync();
        }

        /// <summary>
        /// Order follows what the logging manager returns. Zero entries gives an empty list rather
        /// than null.
        /// </summary>
        protected override IList<SystemLogViewModel> LoadData()
        {
            // Only entries of the system type are fetched, selected by its log type id.
            var log = loggingManager.GetAllLogEntryFullDetails(LogType.SystemLog);
            var systemLogViewModels = new List<SystemLogViewModel>();
            foreach (var item in log)
            {
                var viewModel = CreateEmptyViewModel();
                viewModel.SetEntity(item);
                systemLogViewModels.Add(viewModel);
            }

            return systemLogViewModels;
        }

        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            // The caught exception is not shown. The prompt uses localized texts and passes
            // idToFocus with the name registered in LoggingModule.
            MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", new RetryRefreshViewModel("SystemLogGrid", idToFocus, Logger)
            {
                Caption = SystemLogStrings.SystemLogGridLoadFailedInfoBarCaption,
                Message = SystemLogStrings.SystemLogGridLoadFailedInfoBarMessage,
                ActionText = SystemLogStrings.SystemLogLoadFailedInfoBarButtonText
            }));
        }

        protected override SystemLogViewModel CreateEmptyViewModel()
        {
            // Rows share the grid's logging manager, unit of work and UI services. Each row gets
            // its entity right after creation in LoadData.
            return new SystemLogViewModel(loggingManager, unitOfWork, UiServices);
        }

        /// <summary>
        /// The export happens in whatever handles ExportGridToXlsMessage; this method only sends
        /// the message.
        /// </summary>
        private void DoExportGridToXls()
        {
            MessengerInstance.Send(new ExportGridToXlsMessage());
        }

        /// <summary>
        /// Likewise, the print preview is done by the handler of GridPrintPreviewMessage.
        /// </summary>
        private void DoPrintPreview()
        {
            MessengerInstance.Send(new GridPrintPreviewMessage());
        }
    }
}
