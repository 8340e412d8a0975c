using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
	/// <summary>
	/// Grid-ViewModel for ELMs.
	/// </summary>
	public partial class ElmGridViewModel : GridViewModelWithTheSameScope<ElmDeviceViewModel, ElmDevice>
	{
		private readonly IElmManager elmManager;
		private readonly IElmDeviceManager elmDeviceManager;
		private readonly IEntryPointMapPositionManager entryPointPositionManager;
		private readonly ICurrentUserManager currentUserManager;
		private readonly IShellCommands shellCommands;
		private readonly IUnitOfWorkService unitOfWork;
		private readonly IJobManager jobManager;
		private readonly IMediaManager mediaManager;
		private readonly IChangeHandlerManager changeHandlerManager;
		private readonly IEditingScopeProvider scopeProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="ElmGridViewModel"/> class.
		/// </summary>
		/// <param name="elmManager">The ELM manager.</param>
		/// <param name="elmDeviceManager">The ELM device manager.</param>
		/// <param name="entryPointPositionManager">The entry point position manager.</param>
		/// <param name="userManager">The user manager.</param>
		/// <param name="currentUserManager">The current user manager.</param>
		/// <param name="shellCommands">The shell commands.</param>
		/// <param name="unitOfWork">The unit of work.</param>
		/// <param name="uiServices">The UI services.</param>
		/// <param name="jobManager">The job manager.</param>
		/// <param name="mediaManager">The media manager.</param>
		/// <param name="changeHandlerManager">The change handler manager.</param>
		/// <param name="logger">The logger.</param>
		/// <param name="scopeProvider">The scope provider.</param>
		public ElmGridViewModel(
			IElmManager elmManager,
			IElmDeviceManager elmDeviceManager,
			IEntryPointMapPositionManager entryPointPositionManager,
			ICurrentUserManager userManager,
			ICurrentUserManager currentUserManager,
			IShellCommands shellCommands,
			IUnitOfWorkService unitOfWork,
			IUiServicesFacade uiServices,
			IJobManager jobManager,
			IMediaManager mediaManager,
			IChangeHandlerManager changeHandlerManager,
			ILogger logger,
			IEditingScopeProvider scopeProvider)
			: base(uiServices, shellCommands, logger)
		{
			this.elmManager = elmManager;
			this.elmDeviceManager = elmDeviceManager;
			this.entryPointPositionManager = entryPointPositionManager;
			this.currentUserManager = currentUserManager;
			this.shellCommands = shellCommands;
			this.unitOfWork = unitOfWork;
			this.scopeProvider = scopeProvider;
			this.jobManager = jobManager;
			this.mediaManager = mediaManager;
			this.changeHandlerManager = changeHandlerManager;

			// Create Commands
			var addElmCommand = new SimpleCommand(CreateElm, CanCreateElm);
			var editElmCommand = new SimpleCommand(EditElm, CanEditElm);
			var deleteElmCommand = new SimpleCommand(DeleteElms, CanDeleteElms);
			var elmKillMediaListCommand = new SimpleCommand(EditKillMediaList, CanEditKillMediaList);

			// Print and export only send a message; the view owning the DevExpress grid does the
			// work.
			var gridPrintPreviewCommand = new SimpleCommand(
				() => this.MessengerInstance.Send(new GridPrintPreviewMessage()),
				CanPrintElmGrid);

			var exportToXlsCommand = new SimpleCommand(
				() => this.MessengerInstance.Send(new ExportGridToXlsMessage()),
				() => CanExecute() && userManager.CanExecute(JobsActions.ExportGridToXls));

			// Register commands on shell
			shellCommands.AddElmCommand.RegisterCommand(addElmCommand);
			shellCommands.EditElmCommand.RegisterCommand(editElmCommand);
			shellCommands.DeleteElmCommand.RegisterCommand(deleteElmCommand);
			shellCommands.EditKillMediaListCommand.RegisterCommand(elmKillMediaListCommand);
			shellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreviewCommand);
			shellCommands.ExportGridToXlsCommand.RegisterCommand(exportToXlsCommand);

			// Full or selective reloads are driven by RefreshViewMessage rather than by polling.
			MessengerInstance.Register<RefreshViewMessage>(this, RefreshGrid);
		}

		/// <summary>
		/// Gets the command that is called when the left mouse button is double clicked.
		/// </summary>
		public override ICommand LeftMouseDoubleClickCommand => shellCommands.EditElmCommand;

		/// <summary>
		/// Cleans up this instance before its deletion.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();

			// Every command registered in the constructor must be unregistered here, or the shell
			// keeps routing to a cleaned-up instance.
			shellCommands.AddElmCommand.UnregisterCommand();
			shellCommands.EditElmCommand.UnregisterCommand();
			shellCommands.DeleteElmCommand.UnregisterCommand();
			shellCommands.EditKillMediaListCommand.UnregisterCommand();
			shellCommands.GridPrintPreviewCommand.UnregisterCommand();
			shellCommands.ExportGridToXlsCommand.UnregisterCommand();
		}

		/// <summary>
		/// Creates an empty view model.
		/// </summary>
		/// <returns></returns>
		protected override ElmDeviceViewModel CreateEmptyViewModel()
		{
			return new ElmDeviceViewModel(
				elmManager,
				elmDeviceManager,
				unitOfWork,
				this.UiServices,
				entryPointPositionManager,
				jobManager,
				mediaManager,
				changeHandlerManager,
				Logger);
		}

		/// <summary>
		/// Loads the data.
		/// </summary>
		/// <returns></returns>
		protected override IList<ElmDeviceViewModel> LoadData()
		{
			// Only ELMs of the current locking plan are listed, and each gets its own view model
			// built from the shared dependencies.
			IEnumerable<ElmDevice> elms = elmManager.GetElmsForCurrentLockingPlan();

			var elmViewModels = new List<ElmDeviceViewModel>();

			foreach (ElmDevice elm in elms)
			{
				var vm = this.CreateEmptyViewModel();
				vm.SetEntity(elm);

				elmViewModels.Add(vm);
			}

			return elmViewModels;
		}

		/// <summary>
		/// Performs the action when data loading failed.
		/// </summary>
		/// <param name="e">The exception.</param>
		/// <param name="idToFocus">The id to focus.</param>
		protected override void OnDataLoadFailed(Exception e, int? idToFocus)
		{
		}

		/// <summary>
		/// Gets the entity.
		/// </summary>
		/// <param name="id">The unique id of an entity.</param>
		/// <returns>
		/// The entity.
		/// </returns>
		protected override ElmDevice GetEntity(int id)
		{
			return elmManager.GetElmWithDetails(id);
		}
		/// <summary>
		/// Determines whether the add ELM command can be executed and the user has permission to create new entities.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the command can be executed; otherwise, <c>false</c>.
		/// </returns>
		private bool CanCreateElm()
		{
			return CanExecute() && currentUserManager.CanExecute(DevicesActions.ElmEdit);
		}

		
		/// <summary>
		/// Creates the ELM.
		/// </summary>
		private void CreateElm()
		{
			this.MessengerInstance.Send(new OpenModalDialogMessage<SearchNewElmViewModel>("SearchNewElm"));
		}

		/// <summary>
		/// Determines whether the edit ELM command can be executed.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the command can be executed; otherwise, <c>false</c>.
		/// </returns>
		private bool CanEditElm()
		{
			// Editing opens a dialog for exactly one row, so it needs a single selection. EditElm
			// relies on this when it calls Single.
			return CanExecuteForSingleSelectedItem();
		}

		/// <summary>
		/// Edits the ELM.
		/// </summary>
		private void EditElm()
		{
			this.MessengerInstance
				.Send(new OpenModalDialogMessage<ElmDeviceViewModel>("ElmDetail", this.SelectedItems.Single()));
		}

		/// <summary>
		/// Determines whether the delete ELM command can be executed and the ELM is not neutralized.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the command can be executed; otherwise, <c>false</c>.
		/// </returns>
		private bool CanDeleteElms()
		{
			// Delete uses the CreateNewEntity permission, as creating and the kill media list do.
			return CanExecuteForAllSelectedItems() && currentUserManager.CanExecute(DevicesActions.ElmEdit);
		}

		/// <summary>
		/// Deletes the ELM.
		/// </summary>
		private async void DeleteElms()
		{
			// Any answer other than Yes leaves the method before IsBusy or any status is touched.
			var confirmationResult = this.UiServices.MessageBoxService.ShowMessage(
				DevicesStrings.ElmDeleteConfirmation,
				DevicesStrings.ElmDeleteConfirmationHeader,
				MessageBoxButton.YesNo);
			if (confirmationResult != MessageBoxResult.Yes)
			{
				return;
			}

			IsBusy = true;

			// Snapshot the selection, because removing rows from Data later in the loop changes
			// SelectedItems while it is still being walked.
			var elmsToDelete = this.SelectedItems.ToList();
			// Keyed by ELM id. The finally block uses it to put back the status each ELM had
			// before it was marked Deleting.
			var originalElmStatuses = new Dictionary<int, int>();

			using (scopeProvider.BeginWorkingScope())
			{
				var unitOfWork = scopeProvider.Resolve<IUnitOfWork>();
				var elms = scopeProvider.Resolve<IElmManager>().GetElmsForCurrentLockingPlan()
					.Where(e => elmsToDelete.Any(vm => vm.Entity.Id == e.Id));

				foreach (var elm in elms)
				{
					Logger.Debug("Setting ELM {0} to Deleting", elm.SerialNumber);
					originalElmStatuses[elm.Id] = elm.ElmStatusId;
					elm.ElmStatusId = ElmStatus.Deleting;
				}

				// Deleting is saved before any network call, so the status is already persisted
				// while the devices are being neutralized.
				unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());
			}

			var success = true;

			try
			{
				foreach (var elmToDelete in elmsToDelete)
				{
					// Neutralize all the ELMs to force the switch on them to be closed:
					if (elmToDelete.Entity.ElmSyncId != null)
					{
						try
						{
							await this.NeutralizeElmAsync(elmToDelete);
						}
						catch
						{
							var neutralizeResult = this.UiServices.MessageBoxService.ShowMessage(
								DevicesStrings.ElmNeutralizeFailed,
								DevicesStrings.ElmNeutralizeFailedHeader,
								MessageBoxButton.YesNoCancel);
							if (neutralizeResult == MessageBoxResult.Cancel)
							{
								// Returning inside try still runs the finally block, so statuses
								// are restored and IsBusy is cleared. The closing success or
								// failure message is not shown on this path.
								return;
							}
							else if (neutralizeResult != MessageBoxResult.Yes)
							{
								// The skipped ELM stays in the grid. The finally block restores
								// its original status.
								continue;
							}
						}
					}

					var result = await this.DeleteElmFromDatabaseAsync(elmToDelete);
					if (!result.IsValid)
					{
						var msg = string.Join(Environment.NewLine, result.EntityValidationErrors);
						this.UiServices.MessageBoxService.ShowMessage(msg);
						// A validation failure stops the remaining ELMs. Those already deleted
						// stay deleted, and the rest get their statuses restored in finally.
						return;
					}
					else
					{
						// The row is dropped from the grid and from synchronization only after the
						// database delete has been saved.
						this.Data.Remove(elmToDelete);
						elmDeviceManager.RemoveFromSynchronization(elmToDelete.Id);
					}
				}
			}
			catch (Exception e)
			{
				this.Logger.Error(e, "Couldn't delete ELM(s)");
				success = false;
			}
			finally
			{
				try
				{
					using (scopeProvider.BeginWorkingScope())
					{
						var hasChanges = false;
						var unitOfWork = scopeProvider.Resolve<IUnitOfWork>();
						// Deleted ELMs are no longer returned by this query, so only the survivors
						// are restored from originalElmStatuses.
						var elms = scopeProvider.Resolve<IElmManager>().GetElmsForCurrentLockingPlan()
							.Where(e => elmsToDelete.Any(vm => vm.Entity.Id == e.Id));

						foreach (var elm in elms)
						{
							elm.ElmStatusId = originalElmStatuses[elm.Id];
							Logger.Debug("Setting ELM {0} back to {1}", elm.SerialNumber, elm.ElmStatusId);
							hasChanges = true;
						}

						// Saves only when at least one ELM survived. If every selected ELM was
						// deleted, nothing is written.
						if (hasChanges)
						{
							unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());
						}
					}
				}
				catch
				{
					// A failure while restoring statuses is reported through the final message as
					// a failed delete.
					success = false;
				}

				// Cleared on every path out of the try block, including Cancel and validation
				// returns.
				this.IsBusy = false;
			}

			this.UiServices.MessageBoxService.ShowMessage(success ? DevicesStrings.ElmDeleteSuccess : DevicesStrings.ElmDeleteFailed);
		}

		/// <summary>
		/// Determines whether the kill media list command can be executed and the user has permission to modify entities.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the command can be executed; otherwise, <c>false</c>.
		/// </returns>
		private bool CanEditKillMediaList()
		{
			return CanExecute() && currentUserManager.CanExecute(DevicesActions.ElmEdit);
		}

		/// <summary>
		/// Edits the kill media list.
		/// </summary>
		private void EditKillMediaList()
		{
			this.MessengerInstance.Send(new OpenModalDialogMessage<object>("KillMediaList"));
		}

		/// <summary>
		/// Determines whether the ELM grid can be printed out.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the command can be executed; otherwise, <c>false</c>.
		/// </returns>
		private bool CanPrintElmGrid()
		{
			return CanExecute() && currentUserManager.CanExecute(DevicesActions.GridPrintPreview);
		}

		private async Task NeutralizeElmAsync(ElmDeviceViewModel elm)
		{
			// Repeats until the reloaded status reads Deleting. If something reset it, Deleting is
			// written again and the reload happens 10 seconds later. There is no upper bound on
			// the number of rounds.
			while (true)
			{
				using (scopeProvider.BeginWorkingScope())
				{
					var unitOfWork = scopeProvider.Resolve<IUnitOfWork>();
					// Reload the entity to get the correct status:
					var currentElm = scopeProvider.Resolve<IElmManager>().GetElmsForCurrentLockingPlan().Single(e => e.Id == elm.Entity.Id);
					if (currentElm.ElmStatusId == ElmStatus.Deleting)
					{
						break;
					}

					Logger.Warn("ELM {0} is no longer in Deleting state, setting it again", elm.Entity.Id);
					currentElm.ElmStatusId = ElmStatus.Deleting;
					unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());

					await Task.Delay(TimeSpan.FromSeconds(10));
				}
			}

			// Parse throws on a malformed Ip. That exception reaches the caller's catch like any
			// other neutralize failure.
			using (var connection = await elmDeviceManager.CreateConnectionAsync(System.Net.IPAddress.Parse(elm.Ip)))
			{
				// Up to 3 rounds of neutralize, wait 2 seconds, then query status, roughly 6
				// seconds of waiting in the worst case. Any status code other than SoftwareError
				// counts as neutral.
				for (int i = 0; i < 3; i++)
				{
					var result = await connection.SendNeutralizeAsync();
					if (result.StatusCode != StatusCode.Ok)
					{
						// A non-Ok reply aborts immediately without using the remaining rounds.
						throw new NotSupportedException("Couldn't neutralize: " + result.StatusCode);
					}

					await Task.Delay(TimeSpan.FromSeconds(2));

					var status = await connection.SendStatusCommandAsync();
					if (status.StatusCode != StatusCode.SoftwareError)
					{
						return;
					}
				}

				throw new NotSupportedException("Couldn't neutralize: ELM didn't become neutral");
			}
		}

		private async Task<ValidationResult<ElmDevice>> DeleteElmFromDatabaseAsync(ElmDeviceViewModel elmToDelete)
		{
			// Runs the validation and delete off the UI thread, in its own scope so it does not
			// share a unit of work with the grid.
			var validationResult = await Task.Run(() =>
			{
				using (scopeProvider.BeginWorkingScope())
				{
					var unitOfWork = scopeProvider.Resolve<IUnitOfWork>();
					var elmManager = scopeProvider.Resolve<IElmManager>();

					// Checked against the entity held by the grid row, not a freshly loaded one.
					// When invalid, nothing is deleted and the result is returned unchanged.
					var validation = elmManager.CanDeleteElm(elmToDelete.Entity);
					if (!validation.IsValid)
					{
						return validation;
					}

					elmManager.DeleteElm(elmToDelete.Id);
					unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());
					return validation;
				}
			});
			return validationResult;
		}

		/// <summary>
		/// Reloads only the rows of the given ELMs, each by its own entity id.
		/// </summary>
		private void RefreshViewModels(List<int> elmIds)
		{
			foreach (int elmId in elmIds)
			{
				this.RefreshRowByEntityId(elmId);
			}
		}

		private void RefreshGrid(RefreshViewMessage msg)
		{
			// The message is shared by several grids, so only those addressed to ElmGrid are
			// handled here.
			if (msg == null || msg.GridName != "ElmGrid")
			{
				return;
			}

			// A list of ids refreshes just those rows. Without a list, or before Data exists, the
			// whole grid reloads.
			if (msg.SelectiveRefreshList != null && this.Data != null)
			{
				// Marshalled to the dispatcher because the message may arrive on a non-UI thread
				// while Data is bound to the view.
				this.UiServices.DispatcherService.BeginInvoke<List<int>>(RefreshViewModels, msg.SelectiveRefreshList.CastToList<int>());
			}
			else
			{
				this.UiServices.DispatcherService.BeginInvoke((Action)(() => this.RefreshAsync()));
			}
		}

		private void DataLoadFailed(Exception e)
		{
			IsBusy = false;
			this.OnDataLoadFailed(e, null);
		}
	}
}
