/*
 * Base for GarbeRia device grids. The constructor builds export and print-preview commands that
 * broadcast ExportGridToXlsMessage and GridPrintPreviewMessage through MessengerInstance and
 * registers them on the shell's commands. Cleanup unregisters both again.
 */
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
	/// <summary>
	/// Base grid view model for GarbeRia device lists; while alive it hooks the shell's export and
	/// print preview commands to this grid.
	/// </summary>
	public abstract class GarbeRiaDevicesGridViewModel< TViewModel,  TDevice > : GridViewModelBase<TViewModel, TDevice>
		where TViewModel : GarbeRiaDeviceViewModel<TDevice>
		where TDevice : GarbeRiaDevice
	{
		private readonly ICurrentUserManager currentUserManager;
		private readonly IShellCommands shellCommands;

		protected ICurrentUserManager CurrentUserManager => currentUserManager;


		protected GarbeRiaDevicesGridViewModel(ICurrentUserManager currentUserManager, IShellCommands shellCommands, IUiServicesFacade uiServices, ILogger logger)
			: base(uiServices, shellCommands, logger)
		{
			this.currentUserManager = currentUserManager;
			this.shellCommands = shellCommands;

			// command for Export grid to xls
			var exportToXlsCommand = new SafeRelayCommand(
				() => { MessengerInstance.Send(new ExportGridToXlsMessage()); },
				CanExportGridToXls);

			// command for Grid Print Preview
			var gridPrintPreviewCommand = new SafeRelayCommand(
				() => { MessengerInstance.Send(new GridPrintPreviewMessage()); },
				CanGridPrintPreview);

			// After registration, the shell's export and print-preview commands run this grid's
			// commands until Cleanup.
			this.shellCommands.ExportGridToXlsCommand.RegisterCommand(exportToXlsCommand);
			this.shellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreviewCommand);
		}


		private bool CanExportGridToXls()
		{
			return CanExecute();
		}

		private bool CanGridPrintPreview()
		{
			// Print preview also needs the current user's GridPrintPreview permission, while
			// export needs only CanExecute.
			return CanExecute() && currentUserManager.CanExecute(SeaNetActions.GridPrintPreview);
		}


		public override void Cleanup()
		{
			base.Cleanup();

			// Unregisters after base cleanup; UnregisterCommand takes no argument, so it does not
			// name which grid's command it removes.
			shellCommands.ExportGridToXlsCommand.UnregisterCommand();
			shellCommands.GridPrintPreviewCommand.UnregisterCommand();
		}
	}
}
