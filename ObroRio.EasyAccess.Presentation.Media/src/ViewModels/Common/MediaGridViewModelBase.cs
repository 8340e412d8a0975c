/*
 * Presents the media of the current locking plan in a grid and turns the shell's media commands
 * into modal dialogs for the selected rows. The constructor builds one command per action, gated
 * by grid state, selection shape and a per-action permission, then registers these with the shared
 * shell commands. It also subscribes to dialog-closed, device and refresh messages through the
 * messenger. When a dialog closes, its handler reloads either just the affected rows through
 * RefreshViewModels or, past a size threshold that differs per handler, the whole grid through
 * RefreshAsync. LoadData joins the media list with unfinished job counts, key reports raised by
 * management status changes flow through AskAndCreateReport into CreateReport, and Cleanup
 * unregisters the shell commands the constructor registered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm.Native;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.AccessRights;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.Messages;
using ObroRio.EasyAccess.Reporting.Services;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
	public abstract partial class MediaGridViewModelBase<TMediumViewModel> :
		GridViewModelBase<TMediumViewModel, ObroRio.EasyAccess.Data.Model.Media.Medium>,
		IMediaGridViewModel where TMediumViewModel : MediumExpandableViewModel
	{
		#region Private Fields
		/// <summary>
		/// Used only to load the key receipt and return key reports after a management status
		/// dialog closes.
		/// </summary>
		private readonly IPersonReportManager personReportManager;
		/// <summary>
		/// Supplies the connected devices and their syncing state, which decide whether the live
		/// jobs command is enabled and which device it targets.
		/// </summary>
		private readonly IPelriRel pelriRel;

		/// <summary>
		/// Handed to the designation reorder view model created for each opening of that dialog.
		/// </summary>
		private readonly IInfoBarService infoBarService;

		/// <summary>
		/// Each command below is built in the constructor, registered with the matching
		/// ShellCommands entry there, and unregistered in Cleanup.
		/// </summary>
		private readonly SafeRelayCommand mediaDepotListCommand;
		private readonly SafeRelayCommand modifyMediumCommand;
		private readonly SafeRelayCommand massModifyMediaCommand;
		private readonly SafeRelayCommand duplicateMediaCommand;
		private readonly SafeRelayCommand designationReorderCommand;
		private readonly SafeRelayCommand assignMediumToManagementStatusCommand;
		private readonly SafeRelayCommand giveOutMediumCommand;
		private readonly SafeRelayCommand lostMediumWizardCommand;
		private readonly SafeRelayCommand assignAccessProfileToMediumCommand;
		private readonly SafeRelayCommand exportGridToXlsCommand;
		private readonly SafeRelayCommand selectMediumLiveJobsCommand;
		private readonly SafeRelayCommand selectMediumFullJobsCommand;

		#endregion Private Fields

		#region Protected Properties

		protected IPeopleManager PeopleManager { get; }
		protected IShellCommands ShellCommands { get; set; }

		protected IMediaManager MediaManager { get; private set; }

		protected ICurrentUserManager CurrentUserManager { get; private set; }

		protected IComponentsManager ComponentsManager { get; private set; }

		protected IAccessRightsManager AccessRightsManager { get; }

		protected IJobManager JobManager { get; private set; }

		protected IChangeHandlerManager ChangeHandlerManager { get; private set; }

		protected IUnitOfWorkService UnitOfWork { get; private set; }

		protected IDatesValidator DatesValidator { get; private set; }

		protected IMediaBusinessLogic MediaBusinessLogic { get; private set; }

		#endregion Protected Properties

		#region Public Properties
		/// <summary>
		/// Read once by FindRowsToSelect to select a row by medium code and then set back to null.
		/// </summary>
		public MediumFilter Filter { get; set; }

		/// <summary>
		/// False when no license is loaded, so a null license never throws here.
		/// </summary>
		public bool IsLicensedForMechanic => this.CurrentUserManager.CurrentLicense != null && this.CurrentUserManager.CurrentLicense.IsMechanics;

		/// <summary>
		/// Double-clicking a row goes through the shell's ModifyMediaCommand, the entry this view
		/// model registers modifyMediumCommand with.
		/// </summary>
		public override ICommand LeftMouseDoubleClickCommand => this.ShellCommands.ModifyMediaCommand;

		public ICommand NavigateToAccessRightsGridCommand { get; }
		#endregion Public Properties

		protected MediaGridViewModelBase(IMediaManager mediaManager,
			IComponentsManager componentsManager,
			IAccessRightsManager accessRightsManager,
			IPeopleManager peopleManager,
			IJobManager jobManager,
			IChangeHandlerManager changeHandlerManager,
			IPersonReportManager personReportManager,
			ICurrentUserManager currentUserManager,
			IUnitOfWorkService unitOfWork,
			IUiServicesFacade uiServices,
			IShellCommands shellCommands,
			ILogger logger,
			IDatesValidator datesValidator,
			IPelriRel pelriRel,
			IMediaBusinessLogic mediaBusinessLogic,
			IInfoBarService infoBarService)
			: base(uiServices, shellCommands, logger)
		{
			// The dependencies checked here are rejected before any of them is stored, so a
			// missing service fails at construction rather than on first use.
			if (mediaManager == null)
			{
				throw new ArgumentNullException(nameof(mediaManager));
			}
			if (componentsManager == null)
			{
				throw new ArgumentNullException(nameof(componentsManager));
			}
			if (peopleManager == null)
			{
				throw new ArgumentNullException(nameof(peopleManager));
			}
			if (jobManager == null)
			{
				throw new ArgumentNullException(nameof(jobManager));
			}
			if (changeHandlerManager == null)
			{
				throw new ArgumentNullException(nameof(changeHandlerManager));
			}
			if (personReportManager == null)
			{
				throw new ArgumentNullException(nameof(personReportManager));
			}
			if (currentUserManager == null)
			{
				throw new ArgumentNullException(nameof(currentUserManager));
			}
			if (unitOfWork == null)
			{
				throw new ArgumentNullException(nameof(unitOfWork));
			}
			if (shellCommands == null)
			{
				throw new ArgumentNullException(nameof(shellCommands));
			}
			if (logger == null)
			{
				throw new ArgumentNullException(nameof(logger));
			}
			if (datesValidator == null)
			{
				throw new ArgumentNullException(nameof(datesValidator));
			}
			if (mediaBusinessLogic == null)
			{
				throw new ArgumentNullException(nameof(mediaBusinessLogic));
			}
			this.MediaManager = mediaManager;
			this.PeopleManager = peopleManager;
			this.personReportManager = personReportManager;
			this.CurrentUserManager = currentUserManager;
			this.UnitOfWork = unitOfWork;
			this.ShellCommands = shellCommands;
			this.pelriRel = pelriRel;
			MediaBusinessLogic = mediaBusinessLogic;

			this.ComponentsManager = componentsManager;
			this.AccessRightsManager = accessRightsManager;

			this.JobManager = jobManager;
			this.ChangeHandlerManager = changeHandlerManager;
			this.DatesValidator = datesValidator;
			this.infoBarService = infoBarService;

			// Enabled only when at least one selected row holds an electronic medium; see
			// CanNavigateToAccessRightsGrid.
			this.NavigateToAccessRightsGridCommand = new SafeRelayCommand(this.NavigateToAccessRightsGrid, this.CanNavigateToAccessRightsGrid);

			// A new, empty reorder view model is created on every execution, so no state carries
			// over between openings of the dialog.
			this.designationReorderCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<DesignationReorderViewModel>(ModalDialogViewType.DesignationReorder, this.CreateEmptyDesignationReorderViewModel())),
				() => this.CanExecute() && this.CurrentUserManager.CanExecute(MediaActions.DesignationReorder));

			this.mediaDepotListCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<MediaDepotViewModel>(ModalDialogViewType.MediaDepotList, this.CreateEmptyMediaDepotViewModel())),
				() => this.CanExecute() && this.CurrentUserManager.CanExecute(MediaActions.MediaDepotList));

			// Single() is safe here only because CanExecuteForSingleSelectedItem gates the
			// command; the dialog receives the medium id, not the row.
			this.modifyMediumCommand = new SafeRelayCommand(() => this.Send(new OpenModalDialogMessage<MediumViewModel>("MediumDetail", this.SelectedItems.Single().Id)), this.CanExecuteForSingleSelectedItem);

			this.massModifyMediaCommand = new SafeRelayCommand(
				() =>
				{
					// Selected entities that are not IStandardUseElectronicMedium are dropped, so
					// the dialog can receive fewer media than rows selected, or none at all.
					IStandardUseElectronicMedium[] media = this.SelectedItems.Select(m => m.Entity).OfType<IStandardUseElectronicMedium>().ToArray();
					this.Send(new OpenModalDialogMessage<IStandardUseElectronicMedium[]>(ModalDialogViewType.MediaMassEdit, media));
				},
				this.CanExecuteMassModifyMedia);

			// Duplication is limited to a single electronic medium of the two Focus types accepted
			// by CanExecuteDuplicateMediumCommand.
			this.duplicateMediaCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<MediumDuplicateOpenMessage>(ModalDialogViewType.DuplicateMediaDetail, new MediumDuplicateOpenMessage(this.SelectedItems.Single().Id))),
				() => this.CanExecuteForSingleSelectedElectronicMedium() && this.CanExecuteDuplicateMediumCommand() && this.CurrentUserManager.CanExecute(MediaActions.MediumDuplication));

			this.assignMediumToManagementStatusCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<MediumViewModel>(ModalDialogViewType.MediumManagementStatusAssignmentDetail, this.SelectedItems.Single().Id)),
				() => this.CanExecuteForSingleSelectedItem() && this.CurrentUserManager.CanExecute(MediaActions.AssignMediumToManagementStatus));

			// Opens the same management status view type as the assign command, but passes a
			// MediumGiveOutOpenMessage so the dialog starts in give-out form.
			this.giveOutMediumCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<MediumGiveOutOpenMessage>(ModalDialogViewType.MediumManagementStatusAssignmentDetail, new MediumGiveOutOpenMessage(this.SelectedItems.Single().Id))),
				() => this.CanExecuteForSingleSelectedElectronicMedium() && this.CurrentUserManager.CanExecute(MediaActions.AssignMediumToManagementStatus));

			this.lostMediumWizardCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<LostMediumWizardOpenMessage>(ModalDialogViewType.LostMediumWizardDetail, new LostMediumWizardOpenMessage(this.SelectedItems.Single().Id))),
				() => this.CanExecuteForSingleSelectedElectronicMedium() && this.CurrentUserManager.CanExecute(MediaActions.LostMediumWizard));

			// Passes the selected row view model itself instead of its id, and needs the business
			// rules for that medium to allow profile assignment.
			this.assignAccessProfileToMediumCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<EntityViewModel<Medium>>(ModalDialogViewType.MediumAssignAccessProfilesDetail, this.SelectedItems.Single())),
				() => this.CanExecuteAssignAccessProfileToMediumCommand() && this.CurrentUserManager.CanExecute(MediaActions.AssignAccessProfileToMedium));

			this.exportGridToXlsCommand = new SafeRelayCommand(
				() => this.Send(new ExportGridToXlsMessage()),
				() => this.CanExecute() && this.CurrentUserManager.CanExecute(MediaActions.ExportGridToXls));

			// Kept only as a local; after registration the shell's GridPrintPreviewCommand is what
			// holds it.
			var printPreviewCommand = new SafeRelayCommand(
				() => this.Send(new GridPrintPreviewMessage()),
				() => this.CanExecute() && this.CurrentUserManager.CanExecute(MediaActions.GridPrintPreview));

			// First() relies on CanExecuteMediumLiveJobsCommand having found a connected
			// SepDevice; the transfer targets that first device and the single selected medium.
			this.selectMediumLiveJobsCommand = new SafeRelayCommand(
				() => this.Send(new OpenModalDialogMessage<MediaLiveJobsTransferOpenMessage>(
					ModalDialogViewType.MediaLiveJobsTransfer,
					new MediaLiveJobsTransferOpenMessage(
						this.pelriRel.ConnectedDevices.First().Device,
						this.SelectedItems.Single().Id))),
				() => this.CanExecuteMediumLiveJobsCommand() && this.CurrentUserManager.CanExecute(MediaActions.MediumLiveMutation));

			this.selectMediumFullJobsCommand = new SafeRelayCommand(
				() =>
				{
					// Like mass edit, only IStandardUseElectronicMedium entities among the
					// selection are passed to the full jobs dialog.
					var media = this.SelectedItems.Select(m => m.Entity).OfType<IStandardUseElectronicMedium>().ToArray();
					this.Send(new OpenModalDialogMessage<IStandardUseElectronicMedium[]>(
							ModalDialogViewType.MediaFullJobsPrepare,
							media));
				},
				this.CanExecuteForMediumFullJobsOption);

			// Registration connects each local command to the shell's shared command, so toolbar
			// and menu actions reach this grid.
			this.ShellCommands.MediaDepotListCommand.RegisterCommand(this.mediaDepotListCommand);
			this.ShellCommands.DesignationReorderCommand.RegisterCommand(this.designationReorderCommand);
			this.ShellCommands.ModifyMediaCommand.RegisterCommand(this.modifyMediumCommand);
			this.ShellCommands.MassModifyMediaCommand.RegisterCommand(this.massModifyMediaCommand);
			this.ShellCommands.DuplicateMediaCommand.RegisterCommand(this.duplicateMediaCommand);
			this.ShellCommands.AssignMediumToManagementStatusCommand.RegisterCommand(this.assignMediumToManagementStatusCommand);
			this.ShellCommands.GiveOutMediumCommand.RegisterCommand(this.giveOutMediumCommand);
			this.ShellCommands.LostMediumWizardCommand.RegisterCommand(this.lostMediumWizardCommand);
			this.ShellCommands.AssignAccessProfileToMediumCommand.RegisterCommand(this.assignAccessProfileToMediumCommand);
			this.ShellCommands.ExportGridToXlsCommand.RegisterCommand(this.exportGridToXlsCommand);
			this.ShellCommands.GridPrintPreviewCommand.RegisterCommand(printPreviewCommand);
			this.ShellCommands.SelectMediumLiveJobsCommand.RegisterCommand(this.selectMediumLiveJobsCommand);
			this.ShellCommands.SelectMediumFullJobsCommand.RegisterCommand(this.selectMediumFullJobsCommand);

			// Each closed-dialog message type is routed to its own handler, which decides how much
			// of the grid to reload.
			this.MessengerInstance.Register<ModalDialogClosedMessage<DesignationReorderViewModel>>(this, this.OnDesignationReorderClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<MediaDepotListViewModel>>(this, this.OnMediaDepotListClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<MediaMassEditCloseMessage>>(this, this.OnMediaMassEditDialogClose);
			this.MessengerInstance.Register<ModalDialogClosedMessage<MediumManagementStatusAssignmentViewModel>>(this, this.OnMediumManagementStatusAssignmentClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<MediumAssignAccessProfilesViewModel>>(this, this.OnAssignAccessProfilesClosed);
			// Subscribed on the base transfer type; the handler reacts only to the live jobs
			// variant.
			this.MessengerInstance.Register<ModalDialogClosedMessage<JobTransferViewModelBase>>(this, this.OnMediaLiveJobsTransferClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<MediaFullJobsPrepareViewModel>>(this, this.OnMediaFulljobsPrepareClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<MediumViewModel>>(this, this.OnModifyMediaDetailClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<IKeyReport[]>>(this, this.OnPrintKeyReportClosed);
			// Device messages only affect the live jobs command, whose enabled state depends on
			// the connected devices.
			this.MessengerInstance.Register<DeviceMessage>(this, this.DeviceMessageReceived);
			this.MessengerInstance.Register<RefreshViewMessage>(this, this.RefreshGrid);
			this.MessengerInstance.Register<ModalDialogClosedMessage<MediumDuplicateCloseMessage>>(this, this.OnDuplicateMediumClose);
		}

		/// <summary>
		/// A Parameters of null, such as a cancelled dialog, leaves the grid unchanged.
		/// </summary>
		private async void OnDuplicateMediumClose(ModalDialogClosedMessage<MediumDuplicateCloseMessage> message)
		{
			if (message?.Parameters != null)
			{
				// Duplicating to 3 media reloads those 3 rows only; duplicating to 6 reloads the
				// whole grid.
				if (message.Parameters.MediumIdsToDuplicateTo.Length > 5)
				{
					this.RefreshAsync();
				}
				else
				{
					await this.RefreshViewModels(message.Parameters.MediumIdsToDuplicateTo);
				}
			}
		}

		private void DeviceMessageReceived(DeviceMessage deviceMessage)
		{
			// Re-evaluates the live jobs command through the dispatcher service, so bound controls
			// pick up a new enabled state after a device change.
			this.UiServices.DispatcherService.BeginInvoke(() =>
			{
				this.selectMediumLiveJobsCommand.RaiseCanExecuteChanged();
			});
		}

		private async void RefreshGrid(RefreshViewMessage msg)
		{
			// Only refresh requests addressed to "MediaGrid" are handled, the same name the retry
			// info bar in OnDataLoadFailed carries.
			if (msg != null && msg.GridName == "MediaGrid")
			{
				// A null list or one with 10 or more ids reloads the whole grid; for example 9 ids
				// reload 9 rows and 10 ids reload everything.
				if (msg.SelectiveRefreshList != null && msg.SelectiveRefreshList.Count() < 10)
				{
					await this.RefreshViewModels(msg.SelectiveRefreshList.ToArray());
				}
				else
				{
					this.RefreshAsync();
				}
			}
		}

		private void OnDesignationReorderClosed(ModalDialogClosedMessage<DesignationReorderViewModel> message)
		{
			if (message?.Parameters != null)
			{
				this.RefreshAsync();
			}
		}

		private async void OnMediaMassEditDialogClose(ModalDialogClosedMessage<MediaMassEditCloseMessage> message)
		{
			try
			{
				if (message?.Parameters != null)
				{
					// An empty update list means nothing changed, so neither the rows nor the grid
					// are reloaded.
					if (message.Parameters.UpdatedMediaIdList.Any())
					{
						// Fewer than 10 updated media are reloaded row by row; 10 or more trigger
						// a full reload.
						if (message.Parameters.UpdatedMediaIdList.Count() < 10)
						{
							await this.RefreshViewModels(message.Parameters.UpdatedMediaIdList.ToList());
						}
						else
						{
							this.RefreshAsync();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged instead of rethrown because this async void handler has no
				// caller to observe them.
				this.Logger.Warn(ex, $"Exception in async method {nameof(this.OnMediaMassEditDialogClose)}()");
			}
		}

		private async void OnModifyMediaDetailClosed(ModalDialogClosedMessage<MediumViewModel> message)
		{
			if (message?.Parameters != null)
			{
				// The dialog returns the edited medium; its row is looked up to find the
				// designation whose media may have changed with it.
				TMediumViewModel mediumViewModel = this.Data.FirstOrDefault(e => e.Id == message.Parameters.Id);
				if (mediumViewModel != null)
				{
					int affectedDesignationId = mediumViewModel.Entity.DesignationId;

					// All loaded media sharing that designation are refreshed, e.g. 4 media on
					// designation 7 reload 4 rows; 10 or more, or an unknown medium, fall through
					// to a full reload.
					List<int> designationMediumIds = this.Data.Where(vm => vm.Entity.DesignationId == affectedDesignationId).Select(vm => vm.Id).ToList();
					if (designationMediumIds.Count < 10)
					{
						await this.RefreshViewModels(designationMediumIds);
						return;
					}
				}

				this.RefreshAsync();
			}
		}

		private void OnPrintKeyReportClosed(ModalDialogClosedMessage<IKeyReport[]> message)
		{
			// Only the first report in the array is created, matching AskAndCreateReport, which
			// always sends a one-element array.
			if (message?.Parameters != null && message.Parameters.Length > 0)
			{
				this.CreateReport(message.Parameters[0]);
			}
		}

		/// <summary>
		/// Reloads the given rows in place, one after another, without reloading the whole grid.
		/// </summary>
		protected async Task RefreshViewModels(ICollection<int> idsToRefresh)
		{
			try
			{
				// The thrown exception is caught by the outer handler and logged, so a null list
				// never reaches the caller.
				if (idsToRefresh == null)
				{
					throw new ArgumentNullException(nameof(idsToRefresh));
				}
				// An empty list or data that has not been loaded yet returns without marking the
				// grid busy.
				if (idsToRefresh.Count == 0 || this.Data == null)
				{
					return;
				}

				// Ids without a loaded row are ignored, so ids from other locking plans or deleted
				// media have no effect.
				List<TMediumViewModel> affectedMediumViewModels = this.Data.Where(vm => idsToRefresh.Any(id => id == vm.Id)).ToList();
				if (affectedMediumViewModels.Any())
				{
					// IsBusy is cleared in the finally block, so a failed reload does not leave
					// the grid marked busy.
					this.IsBusy = true;
					try
					{
						foreach (var mediumViewModel in affectedMediumViewModels)
						{
							// Each row is re-read with full details through GetEntity, not taken
							// from the grid data.
							Medium medium = this.GetEntity(mediumViewModel.Entity.Id);
							mediumViewModel.SetEntity(medium);
							mediumViewModel.RaisePropertyChanged();
							// Rows are awaited one at a time, so the grid stays busy until the
							// last row has refreshed.
							await mediumViewModel.RefreshRow();
						}
					}
					finally
					{
						this.IsBusy = false;
					}
				}
			}
			catch (Exception ex)
			{
				// All failures, including a null list, end here as a logged error with this view
				// model's description.
				this.Logger.Error(string.Format("{0}: RefreshViewModels failed. {1}", this, ex));
			}
		}

		private bool CanNavigateToAccessRightsGrid()
		{
			// A mixed selection is allowed as long as at least one selected row holds an
			// electronic medium.
			return this.CanExecuteForAllSelectedItems() && this.SelectedItems.Any(vm => vm.Entity is ElectronicMediumBase);
		}

		private void NavigateToAccessRightsGrid()
		{
			// The filter carries all selected ids, including those of non-electronic media.
			var filter = new MediaComponentsFilter(this.SelectedItems.Select(c => c.Id).ToList());
			this.MessengerInstance.Send(new OpenViewMessage("AccessRightsGrid", filter));

		    // The warning info bar tells the user that the access rights grid opened filtered.
		    this.MessengerInstance.Send(OpenInfoBarMessage.CreateWarning(AccessRightStrings.FilteredAccessRightsInfoBarText));
		}

		protected virtual bool CanExecuteMediumLiveJobsCommand()
		{
			try
			{
				if (!this.CanExecuteForSingleSelectedElectronicMedium())
				{
					return false;
				}

				TMediumViewModel selected = this.SelectedItems.Single();
				// A medium with no pending and no transferred jobs has nothing to transfer, e.g. 0
				// + 0 disables the command.
				if (selected.PendingJobs + selected.TransferredJobs == 0)
				{
					return false;
				}

				ISeaDevice device = this.pelriRel.ConnectedDevices.FirstOrDefault();
				// With no connected device the type test fails first, so device.Device is never
				// read on null; a SepDevice that is currently syncing also disables the command.
				return device is SepDevice && !this.pelriRel.IsSyncingDevice(device.Device);
			}
			catch (Exception e)
			{
				// Any exception while checking, such as from the device layer, disables the
				// command instead of reaching the binding.
				this.Logger.Error(e, "Couldnt validate CanExecuteMediumLiveJobsCommand for Viewmodel {0}", this.ToString());
				return false;
			}
		}

		protected virtual bool CanExecuteAssignAccessProfileToMediumCommand()
		{
			if (!this.CanExecuteForSingleSelectedElectronicMedium())
			{
				return false;
			}

			// The single-selection check above guarantees that this cast yields a non-null
			// ElectronicMediumBase.
			var electronicMediumBase = this.SelectedItems.Single().Entity as ElectronicMediumBase;
			return this.MediaBusinessLogic.Rules(electronicMediumBase).CanAssignAccessProfile;
		}

		private bool CanExecuteForSingleSelectedElectronicMedium()
		{
			// Zero or several selected rows disable every action that uses this check.
			if (this.SelectedItems.Count != 1)
			{
				return false;
			}
			TMediumViewModel selected = this.SelectedItems[0];
			// Blocks the action while the grid or the row is busy, for a row not yet saved, and
			// for initialization media, even though these are electronic media.
			return selected != null
				   && !this.IsBusy
				   && !selected.IsBusy
				   && !selected.IsNew
				   && selected.Entity is ElectronicMediumBase
				   && !(selected.Entity is InitializationMedium);
		}

		private bool CanExecuteForMediumFullJobsOption()
		{
			// Full jobs and mass edit are disabled for Foreign locking plans, which hold no
			// electronic access rights, since there is nothing to program or edit in bulk.
			return this.CanExecute()
			       && this.CurrentUserManager.CanExecute(MediaActions.MediumFullMutation)
			       && this.CurrentUserManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Foreign;
		}

		private DesignationReorderViewModel CreateEmptyDesignationReorderViewModel()
		{
			return new DesignationReorderViewModel(this.MediaManager, this.UnitOfWork, this.UiServices, this.Logger, this.infoBarService);
		}

		private bool CanExecuteMassModifyMedia()
		{
			return this.CanExecute()
			       && this.CurrentUserManager.CanExecute(MediaActions.MassModifyMedia)
			       && this.CurrentUserManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Foreign;
		}

		private bool CanExecuteDuplicateMediumCommand()
		{
			if (!this.CanExecuteForSingleSelectedElectronicMedium())
			{
				return false;
			}

			TMediumViewModel selected = this.SelectedItems.Single();
			// Only FocusPlusElectronicMedium and StandardFocusElectronicMedium can be duplicated;
			// every other electronic medium type disables the command.
			return (selected.Entity is FocusPlusElectronicMedium || selected.Entity is StandardFocusElectronicMedium)
				   && this.CurrentUserManager.CanExecute(MediaActions.MediumDuplication);
		}

		private MediaDepotViewModel CreateEmptyMediaDepotViewModel()
		{
			return new MediaDepotViewModel(this.MediaManager, this.UnitOfWork, this.UiServices);
		}

		protected override IList<TMediumViewModel> LoadData()
		{
			// Loads every medium of the current locking plan in a single call, with all five
			// options of GetAllMediaForGrid enabled.
			IEnumerable<Medium> media = this.MediaManager.GetAllMediaForGrid(this.CurrentUserManager.GetCurrentLockingplanId(), true, true, true, true, true);
			// Item1 of each tuple is the pending job count and Item2 the transferred job count,
			// keyed by medium id.
			IDictionary<int?, Tuple<int, int>> mediaIdsWithJobCount = this.JobManager.GetAllUnfinishedMediumJobsCounts();

			var result = new List<TMediumViewModel>();
			foreach (Medium medium in media)
			{
				TMediumViewModel mediumViewModel = this.CreateEmptyViewModel();
				Tuple<int, int> jobCount;
				// Media without unfinished jobs have no entry and keep the view model's default
				// job counts.
				if (mediaIdsWithJobCount.TryGetValue(medium.Id, out jobCount))
				{
					mediumViewModel.PendingJobs = jobCount.Item1;
					mediumViewModel.TransferredJobs = jobCount.Item2;
				}

				// Job counts are set before the entity, so both are in place when the row is
				// added.
				mediumViewModel.SetEntity(medium);
				result.Add(mediumViewModel);
			}
			return result;
		}

		protected override IReadOnlyCollection<TMediumViewModel> FindRowsToSelect(IReadOnlyCollection<int> idsToSelect)
		{
			// A positive medium code in Filter overrides the requested ids, selecting that medium
			// instead of the caller's ids.
			if (this.Filter?.MediumCode != null && this.Filter.MediumCode > 0)
			{
				TMediumViewModel mediumViewModel = this.Data.FirstOrDefault(m => m.MediaCode == this.Filter.MediumCode);
				// The filter is cleared whether or not a match exists, so later reloads fall back
				// to the normal selection.
				this.Filter = null;
				if (mediumViewModel != null)
				{
					this.SetFirstRow = true;
					return new[] { mediumViewModel };
				}

				// No row is selected when the code matches no loaded medium; the requested ids are
				// not used in this case.
				return new TMediumViewModel[0];
			}

			return base.FindRowsToSelect(idsToSelect);
		}

		protected override void OnDataLoadFailed(Exception e, int? idToFocus)
		{
			// Shows an error info bar with a retry action bound to "MediaGrid" and the row that
			// should get focus after reloading.
			this.MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton",
				new RetryRefreshViewModel("MediaGrid", idToFocus, this.Logger)
				{
					Caption = MediaStrings.MediaGridLoadFailedInfoBarCaption,
					Message = MediaStrings.MediaGridLoadFailedInfoBarMessage,
					ActionText = MediaStrings.MediaGridLoadFailedInfoBarButtonText
				}));
		}

		public override void Cleanup()
		{
			// The base cleanup runs first, then every shell command registered in the constructor
			// is unregistered.
			base.Cleanup();
			this.ShellCommands.MediaDepotListCommand.UnregisterCommand();
			this.ShellCommands.ModifyMediaCommand.UnregisterCommand();
			this.ShellCommands.MassModifyMediaCommand.UnregisterCommand();
			this.ShellCommands.DuplicateMediaCommand.UnregisterCommand();
			this.ShellCommands.AssignMediumToManagementStatusCommand.UnregisterCommand();
			this.ShellCommands.GiveOutMediumCommand.UnregisterCommand();
			this.ShellCommands.LostMediumWizardCommand.UnregisterCommand();
			this.ShellCommands.ExportGridToXlsCommand.UnregisterCommand();
			this.ShellCommands.DesignationReorderCommand.UnregisterCommand();
			this.ShellCommands.AssignAccessProfileToMediumCommand.UnregisterCommand();
			this.ShellCommands.GridPrintPreviewCommand.UnregisterCommand();
			this.ShellCommands.SelectMediumLiveJobsCommand.UnregisterCommand();
			this.ShellCommands.SelectMediumFullJobsCommand.UnregisterCommand();
		}

		private void OnMediaDepotListClosed(ModalDialogClosedMessage<MediaDepotListViewModel> closedMessage)
		{
			if (closedMessage?.Parameters != null)
			{
				this.RefreshAsync();
			}
		}

		private async void OnAssignAccessProfilesClosed(ModalDialogClosedMessage<MediumAssignAccessProfilesViewModel> message)
		{
			if (message?.Parameters != null)
			{
				// Only the medium edited in the dialog is reloaded.
				await this.RefreshViewModels(new Collection<int> { message.Parameters.Id });
			}
			// Expanded details are refreshed for all selected rows, even when the dialog returned
			// no parameters.
			this.SelectedItems.ForEach(vm => vm.RefreshExpandedDetails(null));
		}

		private async void OnMediaLiveJobsTransferClosed(ModalDialogClosedMessage<JobTransferViewModelBase> closedMessage)
		{
			// Other job transfer dialogs also close with this message type; only a
			// LiveJobsTransferViewModelBase leads to a refresh.
			var liveJobsTransferViewModel = closedMessage?.Parameters as LiveJobsTransferViewModelBase;
			if (liveJobsTransferViewModel != null)
			{
				await this.RefreshViewModels(new[] { liveJobsTransferViewModel.EntityId });
			}
		}

		private async void OnMediaFulljobsPrepareClosed(ModalDialogClosedMessage<MediaFullJobsPrepareViewModel> closedMessage)
		{
			if (closedMessage?.Parameters != null && closedMessage.Parameters.ModifiedEntityList.Count > 0)
			{
				// Up to 20 modified media are reloaded row by row; for example 20 reload 20 rows,
				// while 21 reload the whole grid.
				if (closedMessage.Parameters.ModifiedEntityList.Count <= 20)
				{
					await this.RefreshViewModels(closedMessage.Parameters.ModifiedEntityList);
				}
				else
				{
					this.RefreshAsync();
				}
			}
		}

		private async void OnMediumManagementStatusAssignmentClosed(ModalDialogClosedMessage<MediumManagementStatusAssignmentViewModel> closedMessage)
		{
			if (closedMessage?.Parameters != null)
			{
				// The row is reloaded before any report is created, so the grid shows the new
				// status first.
				await this.RefreshViewModels(new Collection<int> { closedMessage.Parameters.Id });

				// Both reports can be created after one dialog; each goes through
				// AskAndCreateReport on its own.
				if (closedMessage.Parameters.IsKeyReceiptReportNeeded)
				{
					this.CreateKeyReceiptReport(closedMessage.Parameters.Entity, closedMessage.Parameters.CurrentPerson);
				}

				if (closedMessage.Parameters.IsReturnKeyReportNeeded)
				{
					this.CreateReturnKeyReport(closedMessage.Parameters.Entity);
				}
			}
		}

		private void CreateKeyReceiptReport(Medium medium, PersonItem person)
		{
			// A null person is passed on as a null Person.
			IKeyReport keyReceiptReport = this.personReportManager.LoadKeyReceiptReport(medium, person?.Person);

			this.AskAndCreateReport(keyReceiptReport);
		}

		private void AskAndCreateReport(IKeyReport report)
		{
			// A null report means the report manager produced none, and nothing is shown.
			if (report == null)
			{
				return;
			}

			// When the report asks the user first, the print dialog opens and
			// OnPrintKeyReportClosed creates the report after it closes.
			if (report.ShouldAskUser)
			{
				this.Send(new OpenModalDialogMessage<IKeyReport[]>(ModalDialogViewType.PrintKeyReport, new[] { report }));
				return;
			}

			this.CreateReport(report);
		}

		private void CreateReturnKeyReport(Medium medium)
		{
			// The return key report takes a list, so the single medium is wrapped in one.
			var media = new List<Medium> { medium };
			IKeyReport returnKeyReport = this.personReportManager.LoadReturnKeyReport(media);

			this.AskAndCreateReport(returnKeyReport);
		}

		/// <summary>
		/// Creates the report off the UI thread and opens the file it wrote, as the people grid
		/// does; a report that writes no file opens nothing.
		/// </summary>
		private void CreateReport(IKeyReport report)
		{
			// The grid stays busy until the final callback below clears IsBusy.
			this.IsBusy = true;
			this.UiServices.DispatcherService.RunAsyncAndContinue(
				() => report.CreateReport(),
				fileName =>
				{
					// A report that wrote no file name opens nothing; a failure in the report is
					// shown as a message box instead of propagating.
					if (!string.IsNullOrWhiteSpace(fileName))
					{
						this.UiServices.ShellFileOpen.SafeOpenFile(fileName);
					}
				},
				exception => this.UiServices.MessageBoxService.ShowMessage(exception.Message),
				() => this.IsBusy = false);
		}

		private void Send<TMessage>(TMessage message)
		{
			// Every dialog-opening message goes out through this view model's messenger instance.
			this.MessengerInstance.Send(message);
		}

		protected override Medium GetEntity(int id)
		{
			// Loads the full details of one medium; RefreshViewModels uses this to reload single
			// rows.
			return this.MediaManager.GetMediumFullDetails(id);
		}
	}
}
