/*
 * Shows all people in a grid and lets the shell toolbar act on them: the constructor builds eight
 * local commands, registers them into the shared shell commands, and Cleanup unregisters the same
 * eight. Each of those commands is disabled while any row is in edit mode. LoadData turns every
 * person from the people manager into a row view model, and OnDataLoaded then announces the group
 * and status lists that were rebuilt during loading. Dialogs are opened by sending messenger
 * messages, and their results come back as closed messages that refresh rows, reload lookups or
 * create key reports. A closed media assignment dialog can lead to reports being created directly
 * or through a further print dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.People;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Reporting.Services;
using Utility.Logging;
using Autofac;
using System.ComponentModel;
using System.Windows;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Common.Core.Exceptions;

using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
	/// <summary>
	/// View model to show all persons.
	/// </summary>
	[PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
	public class PeopleGridViewModel : GridViewModelBase<PersonRowViewModel, Person>, IEditableGrid
	{
		private readonly SafeRelayCommand<RowAllowEventArgs> expandSubDetailRowCommand;

		private readonly SafeRelayCommand<RowAllowEventArgs> collapseSubDetailRowCommand;

		private readonly IPeopleManager peopleManager;

		private readonly IUnitOfWorkService unitOfWork;

		private readonly IMediaManager mediaManager;

		private readonly IShellCommands shellCommands;

		private readonly IPersonReportManager personReportManager;

		private readonly ICurrentUserManager currentUserManager;

		private readonly IJobManager jobManager;

		private readonly IEditingScopeProvider scopeProvider;

		private bool allowEditing;

		private readonly ILifetimeScope scope;

		private bool isGridEditVisible;

		public PeopleGridViewModel(IPeopleManager peopleManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices,
			IMediaManager mediaManager, IShellCommands shellCommands, IPersonReportManager personReportManager,
			ICurrentUserManager currentUserManager, IJobManager jobManager,
			IEditingScopeProvider scopeProvider,
			ILifetimeScope scope,
			ILogger logger) : base(uiServices, shellCommands, logger)
		{
			// Only these five dependencies are guarded here; the rest are stored as given.
			if (peopleManager == null)
			{
				throw new ArgumentNullException("peopleManager");
			}

			if (unitOfWork == null)
			{
				throw new ArgumentNullException("unitOfWork");
			}

			if (mediaManager == null)
			{
				throw new ArgumentNullException("mediaManager");
			}

			if (shellCommands == null)
			{
				throw new ArgumentNullException("shellCommands");
			}

			if (personReportManager == null)
			{
				throw new ArgumentNullException("personReportManager");
			}

			this.peopleManager = peopleManager;
			this.unitOfWork = unitOfWork;
			this.mediaManager = mediaManager;
			this.shellCommands = shellCommands;
			this.personReportManager = personReportManager;
			this.currentUserManager = currentUserManager;
			this.jobManager = jobManager;
			this.scopeProvider = scopeProvider;
			// Read once at construction from the user's update permission; it changes later only
			// through the property setter.
			isGridEditVisible = this.currentUserManager.CanExecute(PeopleActions.PersonManagementUpdate);
			ValidateRowCommand = new SafeRelayCommand<GridRowValidationEventArgs>(ValidateRow, this.Logger);

			this.scope = scope;
			// A fresh row view model is built only to supply an empty PersonViewModel to the
			// dialog; it is not added to Data here, and PersonDetailClosed handles the result.
			var newPersonCommand = new SafeRelayCommand(() =>
				this.MessengerInstance.Send(new OpenModalDialogMessage<PersonViewModel>("PersonDetail",
					this.CreateEmptyViewModel().CurrentViewModel)),
				this.CanCreateNewPerson);

			// Single() relies on CanModifyPerson allowing execution only when exactly one item is
			// selected.
			var modifyPersonCommand = new SafeRelayCommand(() =>
				this.MessengerInstance.Send(new OpenModalDialogMessage<PersonViewModel>("PersonDetail",
					this.SelectedItems.Single().CurrentViewModel)), this.CanModifyPerson);

			var deletePersonCommand = new SafeRelayCommand(this.DeletePerson, this.CanDeletePerson);
			
			// Opens the media dialog for the single selected person; MediaAssignDetailClosed
			// handles what comes back.
			var assignMediumCommand = new SafeRelayCommand(() => this.MessengerInstance.Send(new OpenModalDialogMessage<PersonViewModel>("PersonAssignMediaDetail",
					this.SelectedItems.Single().CurrentViewModel)), this.CanAssignMediumToPerson);

			var personStatusListCommand = new SafeRelayCommand(() =>
				this.MessengerInstance.Send(new OpenModalDialogMessage<PersonStatusViewModel>(
					"PersonStatusList",
					this.CreateEmptyPersonStatusViewModel())),
				this.CanSeePersonStatusList);

			var exportGridToXlsCommand =
				new SafeRelayCommand(() => this.MessengerInstance.Send(new ExportGridToXlsMessage()),
					CanExportGridToXls);

			var gridPrintPreviewCommand =
				new SafeRelayCommand(() => this.MessengerInstance.Send(new GridPrintPreviewMessage()),
					CanGridPrintPreview);

			var showReportCommand = new SafeRelayCommand(this.CreatePersonReport, this.CanShowReport);

			// Every command registered here has a matching UnregisterCommand call in Cleanup, so
			// adding a command means updating both places.
			this.shellCommands.NewPersonCommand.RegisterCommand(newPersonCommand);
			this.shellCommands.ModifyPersonCommand.RegisterCommand(modifyPersonCommand);
			this.shellCommands.DeletePersonCommand.RegisterCommand(deletePersonCommand);
			this.shellCommands.AssignMediumToPersonCommand.RegisterCommand(assignMediumCommand);
			this.shellCommands.PersonStatusListCommand.RegisterCommand(personStatusListCommand);
			this.shellCommands.ExportGridToXlsCommand.RegisterCommand(exportGridToXlsCommand);
			this.shellCommands.GridPrintPreviewCommand.RegisterCommand(gridPrintPreviewCommand);
			this.shellCommands.ShowReportCommand.RegisterCommand(showReportCommand);

			// The new and modify commands both open "PersonDetail" with a PersonViewModel, so one
			// handler serves both.
			this.MessengerInstance.Register<ModalDialogClosedMessage<PersonViewModel>>(this, this.PersonDetailClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<PersonStatusListViewModel>>(this,
				this.OnPersonStatusListClosed);
			this.MessengerInstance.Register<ModalDialogClosedMessage<PersonAssignMediaViewModel>>(this,this.MediaAssignDetailClosed);
			// Receives the key reports the user confirmed in the "PrintKeyReport" dialog, which
			// this class opens from two places.
			this.MessengerInstance.Register<ModalDialogClosedMessage<IKeyReport[]>>(this, this.OnPrintKeyReportClosed);

			// The expand and collapse commands take the grid's row event arguments and have no
			// can-execute check.
			this.expandSubDetailRowCommand = new SafeRelayCommand<RowAllowEventArgs>(this.OnExpandSubDetailRow, this.Logger);
			this.collapseSubDetailRowCommand =
				new SafeRelayCommand<RowAllowEventArgs>(this.OnCollapseSubDetailRow, this.Logger);
		}

		protected override PersonRowViewModel CreateEmptyViewModel()
		{
			// Each row gets its own PersonViewModel, built from the services injected into the
			// grid.
			PersonRowViewModel personViewModel = new PersonRowViewModel(scopeProvider);
			PersonViewModel entityViewModel = new PersonViewModel(this.peopleManager, this.unitOfWork, this.UiServices, this.mediaManager, this.currentUserManager, this.jobManager, this.scope, null);
			
			personViewModel.SetEntityViewModel(entityViewModel);
			return personViewModel;
		}

		private PersonStatusViewModel CreateEmptyPersonStatusViewModel()
		{
			return new PersonStatusViewModel(this.peopleManager, this.unitOfWork, this.UiServices);
		}

		/// <summary>
		/// Creating a person needs the base execute check, the create permission and no row in edit
		/// mode.
		/// </summary>
		private bool CanCreateNewPerson()
		{
			return CanExecute() && currentUserManager.CanExecute(PeopleActions.PersonManagementCreate) &&
			       !IsGridInEditMode();
		}

		private bool CanModifyPerson()
		{
			return CanExecuteForSingleSelectedItem() && !IsGridInEditMode();
		}

		/// <summary>
		/// Deletion works on every selected row, so it uses the all-items check rather than the
		/// single-item one.
		/// </summary>
		private bool CanDeletePerson()
		{
			return CanExecuteForAllSelectedItems() && currentUserManager.CanExecute(PeopleActions.PersonManagementDelete) &&
				   !IsGridInEditMode();
		}

		private bool CanSeePersonStatusList()
		{
			return CanExecute() && currentUserManager.CanExecute(PeopleActions.PersonStatus) && !IsGridInEditMode();
		}

		/// <summary>
		/// Edit commands are disabled when grid is in edit mode.
		/// </summary>
		private bool IsGridInEditMode()
		{
			// Before the first load Data is null, which counts as not editing.
			return Data != null && Data.Any(p => p.IsInEditMode);
		}

		public bool IsGridEditVisible
		{
			get => isGridEditVisible;
			set
			{
				isGridEditVisible = value;
				RaisePropertyChanged(() => IsGridEditVisible);
			}
		}

		public bool AllowEditing
		{
			get => allowEditing;
			set
			{
				allowEditing = value;
				RaisePropertyChanged(() => AllowEditing);
			}
		}

		public ObservableCollection<string> AllPersonGroups { get; private set; }

		public ObservableCollection<string> AllPersonStatuses { get; private set; }

		private bool CanAssignMediumToPerson()
		{
			// Unlike the other checks, this one also requires AllowEditing to be false, so inline
			// editing mode blocks medium assignment.
			return CanExecuteForSingleSelectedItem() && currentUserManager.CanExecute(PeopleActions.AssignMediumToPerson) && !AllowEditing && !IsGridInEditMode();
		}

		private bool CanExportGridToXls()
		{
			return CanExecute() && currentUserManager.CanExecute(PeopleActions.ExportGridToXls) && !IsGridInEditMode();
		}

		private bool CanGridPrintPreview()
		{
			return CanExecute() && currentUserManager.CanExecute(PeopleActions.GridPrintPreview) &&
			       !IsGridInEditMode();
		}

		private bool CanShowReport()
		{
			return CanExecuteForSingleSelectedItem() && currentUserManager.CanExecute(PeopleActions.ShowReport) &&
				   !IsGridInEditMode();
		}

		public ICommand ExpandSubDetailRowCommand
		{
			get { return this.expandSubDetailRowCommand; }
		}

		public ICommand CollapseSubDetailRowCommand
		{
			get { return this.collapseSubDetailRowCommand; }
		}

		public override ICommand LeftMouseDoubleClickCommand
		{
			get
			{
				return shellCommands.ModifyPersonCommand;
			}
		}

		/// <summary>
		/// IsBusy stays true until ExpandDetails calls back, which allows the details to finish
		/// loading asynchronously.
		/// </summary>
		private void OnExpandSubDetailRow(RowAllowEventArgs args)
		{
			var vm = args.Row as MediumItemWithLazyLoad;

			IsBusy = true;
			vm.ExpandDetails(args, () =>
			{
				IsBusy = false;
			});
		}

		private void OnCollapseSubDetailRow(RowAllowEventArgs args)
		{
			var vm = args.Row as MediumItemWithLazyLoad;

			vm.CollapseDetails(args);
		}

		/// <summary>
		/// The collections are replaced, not changed in place, so callers must raise
		/// PropertyChanged for both properties afterwards for the view to see the new lists.
		/// </summary>
		private void InitializeGroupsAndStatuses()
		{
			AllPersonGroups =
				new ObservableCollection<string>(peopleManager.GetGroupsIdsAndNames(true).Values);
			AllPersonStatuses =
				new ObservableCollection<string>(peopleManager.GetStatusIdsAndNames(true).Values);
		}

		/// <summary>
		/// RefreshRow runs first so the row for a newly created person is in Data before it is
		/// looked up and selected by id.
		/// </summary>
		private void PersonDetailClosed(ModalDialogClosedMessage<PersonViewModel> closedMessage)
		{
			this.RefreshRow(closedMessage);

			// With no parameters the dialog returned nothing, so only the refresh happens and the
			// selection is left unchanged.
			if (closedMessage?.Parameters != null)
			{
				var row = Data.FirstOrDefault(m => m.Id == closedMessage.Parameters.Id);
				SelectedItems.Clear();
				SelectedItems.Add(row);
			}
		}

		private void OnPersonStatusListClosed(ModalDialogClosedMessage<PersonStatusListViewModel> closedMessage)
		{
			// Lookups are reloaded only when the status list dialog returns parameters.
			if (closedMessage?.Parameters != null)
			{
				IsBusy = true;
				// The lookups are loaded in the first callback; the second callback announces them
				// and refreshes each row's status text, then clears IsBusy.
				base.UiServices.DispatcherService.RunAsyncAndContinue(
					() =>
					{
						InitializeGroupsAndStatuses();
					},
					() =>
					{
						RaisePropertyChanged(() => AllPersonGroups);
						RaisePropertyChanged(() => AllPersonStatuses);

						foreach (PersonRowViewModel person in Data)
						{
							person.CurrentViewModel.RefreshPersonStatus();
						}
						IsBusy = false;
					},
					null,
					null);
			}
		}

		/// <summary>
		/// Handler for Data.AddingNew, which Cleanup detaches; it gives the grid's new-item row a
		/// row view model wrapping a blank Person.
		/// </summary>
		public void AddNewRow(object sender, AddingNewEventArgs e)
		{
			PersonRowViewModel personViewModel = this.CreateEmptyViewModel();
			Person person = new Person();
			personViewModel.SetEntity(person);
			e.NewObject = personViewModel;
		}

		/// <summary>
		/// Rows that are not PersonRowViewModel are left for the grid to handle, because Handled
		/// stays unset.
		/// </summary>
		private void ValidateRow(GridRowValidationEventArgs args)
		{
			var personViewModel = args.Row as PersonRowViewModel;
			if (personViewModel != null)
			{
				args.IsValid = personViewModel.Validate();
				// While the row is invalid, navigation is blocked, and a valid row unblocks it.
				// The row's error text is then attached to the grid row.
				this.MessengerInstance.Send(new Common.Messages.BlockNavigation { IsBlock = !args.IsValid });
				args.SetError(personViewModel.Error, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Default);
				args.Handled = true;
			}
		}

		private void DeletePerson()
		{
			if (UiServices.MessageBoxService.ShowMessage(PeopleStrings.PersonDeleteConfirmation,
					PeopleStrings.PersonDeleteConfirmationHeader, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
				return;
			}

			// The selection is copied first so that removing rows from Data later cannot change
			// the list being worked on.
			List<PersonRowViewModel> selectedItems = SelectedItems.ToList();
			// Deletion uses its own working scope, with a unit of work and people manager resolved
			// from it instead of the injected ones.
			using (scopeProvider.BeginWorkingScope())
			{
				IUnitOfWork unitOfWork = scopeProvider.Resolve<IUnitOfWork>();
				IPeopleManager pm = scopeProvider.Resolve<IPeopleManager>();
				// Every person is checked before any is deleted; for example, with three selected
				// people where the second fails the check, its errors are shown and nobody is
				// deleted.
				foreach (var row in selectedItems)
				{
					ValidationResult<Person> validationResult = pm.CanDeletePerson(row.Entity);
					if (!validationResult.IsValid)
					{
						string message = string.Join(Environment.NewLine,
							validationResult.EntityValidationErrors);
						UiServices.MessageBoxService.ShowMessage(message);
						return;
					}
				}

				try
				{
					// All deletions are saved together in one SaveChanges call; any exception
					// shows the failure message and leaves the grid rows in place.
					selectedItems.ForEach(p => pm.DeletePerson(p.Id));
					unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());
				}
				catch
				{
					UiServices.MessageBoxService.ShowMessage(PeopleStrings.PersonDeleteFailed);
					return;
				}
			}
			// Rows are removed only after a successful save, with events postponed so the grid
			// processes the removals as one batch.
			using (Data.PostponeEvents())
			{
				foreach (PersonRowViewModel personRowViewModel in selectedItems)
				{
					Data.Remove(personRowViewModel);
				}
			}

			UiServices.MessageBoxService.ShowMessage(PeopleStrings.PersonDeleteSuccess);
		}

		protected override IList<PersonRowViewModel> LoadData()
		{
			// Groups and statuses are reloaded on every load; OnDataLoaded announces them
			// afterwards.
			InitializeGroupsAndStatuses();

			IEnumerable<Person> peopleEntity = peopleManager.GetAllPeople();
			var recordList = new List<PersonRowViewModel>();
			foreach (Person item in peopleEntity)
			{
				PersonRowViewModel personViewModel = this.CreateEmptyViewModel();
				personViewModel.SetEntity(item);
				recordList.Add(personViewModel);
			}

			return recordList;
		}

		/// <summary>
		/// The base handling runs first, then the two replaced lookup collections are announced to
		/// the view.
		/// </summary>
		protected override void OnDataLoaded(IList<PersonRowViewModel> loadedData, int? idToFocus)
		{
			base.OnDataLoaded(loadedData, idToFocus);
			RaisePropertyChanged(() => AllPersonGroups);
			RaisePropertyChanged(() => AllPersonStatuses);
		}

		protected override void OnDataLoadFailed(Exception e, int? idToFocus)
		{
			// The retry view model carries idToFocus so a retry can restore focus to the same row.
			var retryViewModel = new RetryRefreshViewModel("PeopleGrid", idToFocus, this.Logger)
			{
				Caption = PeopleStrings.PeopleGridLoadFailedInfoBarCaption,
				Message = PeopleStrings.PeopleGridLoadFailedInfoBarMessage,
				ActionText = PeopleStrings.PeopleGridLoadFailedInfoBarButtonText
			};

			this.MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton",
				retryViewModel));
		}

		/// <summary>
		/// Releases the AddingNew handler and hands the eight shell commands back by unregistering
		/// them.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();

			if (Data != null)
			{
				Data.AddingNew -= AddNewRow;
			}
			this.shellCommands.NewPersonCommand.UnregisterCommand();
			this.shellCommands.ModifyPersonCommand.UnregisterCommand();
			this.shellCommands.DeletePersonCommand.UnregisterCommand();
			this.shellCommands.AssignMediumToPersonCommand.UnregisterCommand();
			this.shellCommands.PersonStatusListCommand.UnregisterCommand();
			this.shellCommands.ExportGridToXlsCommand.UnregisterCommand();
			this.shellCommands.GridPrintPreviewCommand.UnregisterCommand();
			this.shellCommands.ShowReportCommand.UnregisterCommand();
		}

		public ICommand ValidateRowCommand { get; private set; }

		private void MediaAssignDetailClosed(ModalDialogClosedMessage<PersonAssignMediaViewModel> closedMessage)
		{
			// Nothing happens unless the dialog returned parameters and reports a change.
			if (closedMessage?.Parameters != null && closedMessage.Parameters.IsThereAnyChange)
			{
				this.RefreshRow(closedMessage);
				// A receipt is needed when a medium code is assigned now that was not assigned
				// before. For example, if the original codes were A and B and the new ones are B
				// and C, then C is new, so a receipt is needed.
				var isPersonKeyReceiptChanged =
					!closedMessage.Parameters.OriginalAssignedMediaList.Any() &&
					closedMessage.Parameters.AssignedMediaList.Any()
					|| closedMessage.Parameters.AssignedMediaList.Any(mediumItemViewModel => closedMessage.Parameters.OriginalAssignedMediaList.All(oam => oam.MediaCode != mediumItemViewModel.MediaCode));

				// Media in the original list whose code is no longer assigned count as returned;
				// in the same example, A is returned.
				var returnedMedia = closedMessage.Parameters.OriginalAssignedMediaList.Where(mediumItemViewModel => closedMessage.Parameters.AssignedMediaList.All(m => m.MediumCode != mediumItemViewModel.MediumCode)).Select(mediumItemViewModel => mediumItemViewModel.Medium).ToList();

				if (isPersonKeyReceiptChanged || returnedMedia.Any())
				{
					// At most two reports are made: one receipt and one return report.
					var keyReports = new List<IKeyReport>(2);

					if (isPersonKeyReceiptChanged)
					{
						// The receipt is made for the single selected person, which is the one the
						// media dialog was opened for.
						keyReports.Add(this.personReportManager.LoadKeyReceiptReport(null,
							this.SelectedItems.Single().Entity));
					}

					if (returnedMedia.Any())
					{
						keyReports.Add(this.personReportManager.LoadReturnKeyReport(returnedMedia));
					}
					// If any report wants user input, all of them go to the print dialog;
					// otherwise they are created at once.
					if (keyReports.Any(r => r.ShouldAskUser))
					{
						this.MessengerInstance.Send(new OpenModalDialogMessage<IKeyReport[]>("PrintKeyReport", keyReports.ToArray()));
					}
					else
					{
						CreateReports(keyReports);
					}
				}
			}
		}

		private void OnPrintKeyReportClosed(ModalDialogClosedMessage<IKeyReport[]> message)
		{
			// The reports in the closed message are passed on to CreateReports.
			CreateReports(message.Parameters);
		}

		/// <summary>
		/// Report files are created in the first callback and whitespace or empty file names are
		/// dropped. Each remaining file is then opened, an exception shows its message, and the
		/// last callback clears IsBusy.
		/// </summary>
		private void CreateReports(IEnumerable<IKeyReport> reports)
		{
			IsBusy = true;
			base.UiServices.DispatcherService.RunAsyncAndContinue(() =>
			{
				return reports.Select(r => r.CreateReport())
				.Where(s => !string.IsNullOrWhiteSpace(s))
					.ToArray();
			}, result =>
			{
				foreach (string fileName in result)
				{
					this.UiServices.ShellFileOpen.SafeOpenFile(fileName);
				}
			}, exception =>
			{
				this.UiServices.MessageBoxService.ShowMessage(exception.Message);
			}, () =>
			{
				IsBusy = false;
			});
		}

		private void CreatePersonReport()
		{
			// A null report means there is nothing to print for this person, so the command does
			// nothing.
			IKeyReport reportItem = this.personReportManager.LoadKeyReceiptReport(null, this.SelectedItems.Single().Entity);
			if (reportItem == null)
			{
				return;
			}

			IKeyReport[] reports = { reportItem };
			// This uses the same split as the media dialog: ask through the print dialog, or
			// create the report directly.
			if (reportItem.ShouldAskUser)
			{
				this.MessengerInstance.Send(new OpenModalDialogMessage<IKeyReport[]>("PrintKeyReport", reports));
			}
			else
			{
				CreateReports(reports);
			}
		}

		#region IStatefulDataService

		/// <summary>
		/// Returns the person with details for the given id.
		/// </summary>
		protected override Person GetEntity(int id)
		{
			return peopleManager.GetPersonWithDetails(id);
		}

		#endregion

		#region Validation members

		/// <summary>
		/// All() stops at the first invalid row, so selected rows after it are not validated in
		/// this call.
		/// </summary>
		public bool Validate()
		{
			return SelectedItems.All(vm => vm.Validate());
		}

		public bool IsValid
		{
			get { return SelectedItems.All(vm => vm.IsValid); }
		}

		/// <summary>
		/// This and the members below use Single(), so they require exactly one selected row and
		/// throw InvalidOperationException otherwise.
		/// </summary>
		public void SetValidationMessage(string property, string message)
		{
			this.SelectedItems.Single().SetValidationMessage(property, message);
		}

		public void AppendValidationMessage(string property, string message)
		{
			this.SelectedItems.Single().AppendValidationMessage(property, message);
		}

		public void DeleteValidationMessages(string property)
		{
			this.SelectedItems.Single().DeleteValidationMessages(property);
		}

		public string Error
		{
			get { return this.SelectedItems.Single().Error; }
		}

		public string this[string columnName]
		{
			get { return this.SelectedItems.Single()[columnName]; }
		}
		#endregion
	}
}
