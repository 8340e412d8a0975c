/*
 * Base view model for changing several electronic components at once. Each *MassEdit toggle
 * switches one field (start date, end date, free-pass mode, time profile, calendar) in or out of
 * the base class's shared mass-edit store, and the matching value property reads and writes that
 * same store. LoadData runs the subclass's LoadDataAsync through the dispatcher service, then
 * moves the preselected components into the edit list; the Init* helpers fill the lookup lists.
 * Saving validates every item first. EndEdit then sends a subclass-built request with the
 * modification packages through the command bus, and the continuation clears the busy state and
 * sends a close message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.FreepassMode;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.Messages;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
	/// <typeparam name="TComponentViewModel"></typeparam>
	public abstract class ElectronicComponentsMassEditViewModel<TComponentViewModel> :
		MassEditViewModel<TComponentViewModel>, IElectronicComponentMassEditViewModel, ISaveCommandViewModel, ICancelCommandViewModel
		where TComponentViewModel : IElectronicComponentItemViewModel
	{
		/// <summary>
		/// massEditQuery supplies the time profile, calendar and free-pass mode lists; commandBus
		/// carries the save request; preventExitService is held open while that request runs.
		/// </summary>
		private readonly IMassEditQuery massEditQuery;
		private readonly ICommandBus commandBus;
		private readonly IPreventExitService preventExitService;

		/// <summary>
		/// These flags only record whether a field is switched into mass edit; the edited values
		/// themselves live in the base class's mass-edit store.
		/// </summary>
		private bool startDateMassEdit;
		private bool endDateMassEdit;
		private bool calendarMassEdit;
		private bool freePassModeMassEdit;
		private bool componentTimeProfileMassEdit;
		private bool resetBatteryStatus;
		/// <summary>
		/// The Init* methods assign these fields directly, so filling them raises no
		/// property-changed notification.
		/// </summary>
		private ObservableCollection<CalendarItemViewModel> calendars;
		private ObservableCollection<FreepassModeItem> freepassModes;
		private ObservableCollection<ComponentTimeProfile> componentTimeProfiles;

		#region Constructors

		protected ElectronicComponentsMassEditViewModel(IMassEditQuery massEditQuery, ICurrentUserManager userManager,
			IComponentsManager componentsManager, IUiServicesFacade uiServices, ICommandBus commandBus,
			IInfoBarService infoBarService, IPreventExitService preventExitService, IMessenger messenger)
			: base(uiServices, infoBarService, messenger)
		{
			this.massEditQuery = massEditQuery;
			this.commandBus = commandBus;
			this.preventExitService = preventExitService;
			this.UserManager = userManager;
			this.ComponentsManager = componentsManager;
			// Both commands route to the private Execute/CanExecute pairs below; the CanExecute
			// methods are virtual so subclasses can gate them.
			this.SaveCommand = new SafeRelayCommand(this.SaveCommandExecute, this.SaveCommandCanExecute);
			this.CancelCommand = new SafeRelayCommand(this.CancelCommandExecute, this.CancelCommandCanExecute);
		}

		#endregion

		#region Public Properties

		public ICommand SaveCommand
		{
			get; private set;
		}

		public ICommand CancelCommand
		{
			get; private set;
		}

		protected ICurrentUserManager UserManager
		{
			get; private set;
		}

		protected IComponentsManager ComponentsManager
		{
			get; private set;
		}

		#region Mass Edit

		/// <summary>
		/// Zapnut√≠ mass edit pro <see cref="StartDate"/>. 
		/// </summary>
		public bool StartDateMassEdit
		{
			get
			{
				return this.startDateMassEdit;
			}
			set
			{
				this.startDateMassEdit = value;
				this.RaisePropertyChanged(() => this.StartDateMassEdit);
				// Turning off removes both the date and its active flag from the store and
				// notifies both. Turning on seeds StartDateActive with false, so the date starts
				// inactive, and notifies only the active flag.
				if (!value)
				{
                    this.RemoveMassEditValue(m => m.StartDate , true);
                    this.RemoveMassEditValue(m => m.StartDateActive, true);
					this.RaisePropertyChanged(() => this.StartDate);
					this.RaisePropertyChanged(() => this.StartDateActive);
				}
				else
                {
                    //zapnuti mass edit
                    this.SetMassEditValue(m => m.StartDateActive, false);
					this.RaisePropertyChanged(() => this.StartDateActive);
				}
			}
		}

		/// <summary>
		/// <see cref="ElectronicComponent"/> - hodnota pro Undefined, pokud je neaktivni.
		/// </summary>
		public DateTime? StartDate
		{
			get
			{
			    // The store returns object, so the value is unboxed as DateTime?; a stored null
			    // yields null.
			    return (DateTime?)this.GetMassEditValue(m => m.StartDate);
			}
			set
			{
                this.SetMassEditValue(m => m.StartDate, value);
			}
		}

		/// <summary>
		/// True pokud <see cref="ElectronicComponent"/> ma datum aktivni.
		/// </summary>
		public bool? StartDateActive
		{
			get
			{
			    return (bool?)this.GetMassEditValue(m => m.StartDateActive);
			}
			set
			{
                this.SetMassEditValue(m => m.StartDateActive, value);
			}
		}

		/// <summary>
		/// Zapnut√≠ mass edit pro <see cref="EndDate"/>.
		/// </summary>
		public bool EndDateMassEdit
		{
			get
			{
				return this.endDateMassEdit;
			}
			set
			{
				this.endDateMassEdit = value;
				this.RaisePropertyChanged(() => this.EndDateMassEdit);
				// Same pattern as StartDateMassEdit: off removes EndDate and EndDateActive, on
				// seeds EndDateActive with false.
				if (!value)
				{
                    this.RemoveMassEditValue(m => m.EndDate , true);
                    this.RemoveMassEditValue(m => m.EndDateActive, true);
					this.RaisePropertyChanged(() => this.EndDate);
					this.RaisePropertyChanged(() => this.EndDateActive);
				}
				else
                {
                    //zapnuti mass edit
                    this.SetMassEditValue(m => m.EndDateActive, false);
					this.RaisePropertyChanged(() => this.EndDateActive);
				}
			}
		}

		/// <summary>
		/// <see cref="ElectronicComponent"/> - hodnota pro Undefined, pokud je neaktivni.
		/// </summary>
		public DateTime? EndDate
		{
			get
			{
			    return (DateTime?)this.GetMassEditValue(m => m.EndDate);
			}
			set
			{
                this.SetMassEditValue(m => m.EndDate, value);
			}
		}

		/// <summary>
		/// True pokud <see cref="ElectronicComponent"/> ma datum aktivni.
		/// </summary>
		public bool? EndDateActive
		{
			get
			{
			    return (bool?)this.GetMassEditValue(m => m.EndDateActive);
			}
			set
			{
                this.SetMassEditValue(m => m.EndDateActive, value);
			}
		}


		/// <summary>
		/// Zapnut√≠ mass edit pro <see cref="FreePassModeId"/>.
		/// </summary>
		public bool FreePassModeMassEdit
		{
			get
			{
				return this.freePassModeMassEdit;
			}
			set
			{
				this.freePassModeMassEdit = value;
				this.RaisePropertyChanged(() => this.FreePassModeMassEdit);
				// Unlike the dates, turning this on stores no initial value; FreePassModeId is
				// written only when the user picks a mode.
				if (!value)
				{
                    this.RemoveMassEditValue(m => m.FreePassModeId , true);
					this.RaisePropertyChanged(() => this.FreePassModeId);
				}
			}
		}

		/// <summary>
		/// <see cref="ElectronicComponent"/> - hodnota pro Undefined, pokud je neaktivni.
		/// </summary>
		public int? FreePassModeId
		{
			get
			{
			    return (int?)this.GetMassEditValue(m => m.FreePassModeId);
			}
			set
			{
                this.SetMassEditValue(m => m.FreePassModeId, value);
			}
		}

		public bool ComponentTimeProfileMassEdit
		{
			get
			{
				return this.componentTimeProfileMassEdit;
			}
			set
			{
				// The early return on an unchanged value avoids re-seeding the store with null and
				// repeating notifications.
				if (this.componentTimeProfileMassEdit == value) return;

				this.componentTimeProfileMassEdit = value;
				this.RaisePropertyChanged(() => this.ComponentTimeProfileMassEdit);
				// Turning on stores an explicit null id, so the field takes part in the edit
				// before any profile is chosen; turning off removes the entry. Both paths notify
				// ComponentTimeProfileId.
				if (value)
				{
				    this.SetMassEditValue(c => c.ComponentTimeProfileId, null);
				}
				else
				{
                    this.RemoveMassEditValue(m => m.ComponentTimeProfileId , true);
				}
				this.RaisePropertyChanged(() => this.ComponentTimeProfileId);
			}
		}

		public int? ComponentTimeProfileId
		{
			get
			{
			    return (int?)this.GetMassEditValue(m => m.ComponentTimeProfileId);
			}
			set
			{
                this.SetMassEditValue(m => m.ComponentTimeProfileId, value);
			}
		}

		public bool CalendarMassEdit
		{
			get
			{
				return this.calendarMassEdit;
			}
			set
			{
				// Same pattern as ComponentTimeProfileMassEdit, applied to CalendarId.
				if (this.calendarMassEdit == value) return;

				this.calendarMassEdit = value;
				this.RaisePropertyChanged(() => this.CalendarMassEdit);
				if (value)
				{
				    this.SetMassEditValue(c => c.CalendarId, null);
				}
				else
				{
                    this.RemoveMassEditValue(m => m.CalendarId , true);
				}
				this.RaisePropertyChanged(() => this.CalendarId);
			}
		}

		/// <summary>
		/// <see cref="ElectronicComponent"/> - hodnota pro Undefined, pokud je neaktivni.
		/// </summary>
		public int? CalendarId
		{
			get
			{
			    return (int?)this.GetMassEditValue(m => m.CalendarId);
			}
			set
			{
                this.SetMassEditValue(m => m.CalendarId, value);
			}
		}


		/// <summary>
		/// Slouzi k hromadne zmene stavu baterie na neprazdnou.
		/// </summary>
		public bool ResetBatteryStatus
		{
			get
			{
				return this.resetBatteryStatus;
			}
			set
			{
				// This setter raises no property-changed notification. Checking stores
				// BatteryStatus.Reset as the BatteryStatusId value; unchecking removes that entry.
				this.resetBatteryStatus = value;
				if (this.resetBatteryStatus)
				{
				    this.SetMassEditValue(m => m.BatteryStatusId, BatteryStatus.Reset);
				}
				else
				{
                    this.RemoveMassEditValue(m => m.BatteryStatusId, true);
				}
			}
		}

		/// <summary>
		/// Urƒçuje zda je mo≈æn√© se vz√°vat baterie.
		/// </summary>
		public bool ResetBatteryStatusEnabled
		{
			get
			{
				// Checked against the current user's rights on every read; the result is not
				// cached and raises no change notification.
				return this.UserManager.CanExecute(ComponentsActions.BatteryStatusReset);
			}
		}

		public ObservableCollection<FreepassModeItem> FreepassModes
		{
			get
			{
				return this.freepassModes;
			}
			set
			{
				this.freepassModes = value;
				this.RaisePropertyChanged(() => this.FreepassModes);
			}
		}

		public ObservableCollection<ComponentTimeProfile> ComponentTimeProfiles
        {
			get
			{
				return this.componentTimeProfiles;
			}
			set
			{
				this.componentTimeProfiles = value;
				this.RaisePropertyChanged(() => this.ComponentTimeProfiles);
			}
		}

		public ObservableCollection<CalendarItemViewModel> Calendars
		{
			get
			{
				return this.calendars;
			}
			set
			{
				this.calendars = value;
				this.RaisePropertyChanged(() => this.Calendars);
			}
		}

		#endregion

		#endregion

		#region Methods
		/// <summary>
		/// Subclasses build the concrete save request from the locking plan id, the user login and
		/// the modification packages of the modified items.
		/// </summary>
		protected abstract ComponentMassEditRequest CreateRequest(int lockingplanId,
				string username,
				IEnumerable<IEntityModificationsPackage> modifiedEntities);

		/// <summary>
		/// LoadData runs this through the dispatcher service and calls MoveToEdit only after it
		/// finishes, so it must have loaded the items by then.
		/// </summary>
		protected abstract void LoadDataAsync();

		protected void InitComponentTimeProfile()
		{
			// The list is limited to the current user's locking plan; InitCalendars scopes its
			// list the same way.
			var items = this.massEditQuery.GetAllComponentTimeProfiles(this.UserManager.GetCurrentLockingplanId());
			this.componentTimeProfiles = new ObservableCollection<ComponentTimeProfile>(items);
		}

		protected void InitCalendars()
		{
			var items = this.massEditQuery.GetAllCalendars(this.UserManager.GetCurrentLockingplanId());
			this.calendars = new ObservableCollection<CalendarItemViewModel>(items.Select(calendar => new CalendarItemViewModel(calendar)));
		}

		protected void InitFreepassMode()
		{
		    // Each key/value pair from GetFreepassModes becomes an item whose Id is the key and
		    // whose Name is the value localized through EnumNames.
		    IEnumerable<FreepassModeItem> items = this.massEditQuery.GetFreepassModes()
		        .Select(freePassMode => new FreepassModeItem
		        {
		            Id = freePassMode.Key,
		            Name = EnumNames.ResourceManager.LocalizeKeyCode(freePassMode.Value)
		        });
			this.freepassModes = new ObservableCollection<FreepassModeItem>(items);
		}

		public void LoadData(IEnumerable<ElectronicComponent> preselectedComponents)
		{
			// IsBusy is cleared in both continuations, so a failed load also releases the busy
			// state. On failure the preselected components are not moved to edit.
			this.IsBusy = true;
			this.UiServicesFacade.DispatcherService.RunAsyncAndContinue(
				LoadDataAsync,
				() =>
				{
					this.IsBusy = false;
					// preselectedComponents is enumerated only here, after loading, so the
					// sequence must still be enumerable at that point.
					this.MoveToEdit(preselectedComponents.Select(ec => ec.Id));
				},
				e =>
				{
					this.IsBusy = false;
				});
		}

		public override void EndEdit()
		{
			// Only items with IsModified contribute. If none are modified, nothing is sent and
			// EndEdit returns without error.
			var modificationPackages = from val in this.ItemsToEdit where val.IsModified select val.ReturnModificationsPackage();
			EntityModificationsPackage[] mods = modificationPackages.ToArray();
			if (mods.Length > 0)
			{

				// The exit block is disposed when the using scope ends, including when the
				// exception below is thrown.
				using (this.preventExitService.StartBlocking())
				{
					var request = this.CreateRequest(this.UserManager.GetCurrentLockingplanId(),
						this.UserManager.GetCurrentUserLogin(),
						mods);

					var task = this.commandBus.Send(request);
					// Task.Result blocks the calling thread until the command bus answers;
					// SaveCommandExecute runs EndEdit through the dispatcher service.
					var response = task.Result;
					if (response is CommandFailResponse)
					{
						// Only the message of the fail response's exception is kept. The new
						// exception reaches SaveCommandExecute's error continuation, which shows a
						// generic error.
						throw new Exception((response as CommandFailResponse).Exception.Message);
					}
				}
			}
		}

		protected virtual bool SaveCommandCanExecute()
		{
			return true;
		}

		protected virtual bool CancelCommandCanExecute()
		{
			return true;
		}

		protected void ResetSelectedComponentCollections()
		{
			//z duvodu zmeneho pole a selected values neni podporovano rozsireni
			this.SelectedInToEdit = new BindingList<TComponentViewModel>();
			this.SelectedInNotToEdit = new BindingList<TComponentViewModel>();
		}

		/// <summary>
		/// Validuje itemy a vraci pocet nevalidnich itemu.
		/// </summary>
		private int ValidateItems()
		{
			//Validace v≈°ech patern≈Ø
			this.ItemsToEdit.ToList().ForEach(v => v.Validate());
			//spoƒç√≠t√°me v≈°echny nevalidn√≠ true
			return this.ItemsToEdit.Count(v => !v.IsValid);
		}

		private void CancelCommandExecute()
		{
			// Clean runs before the close message, and cancelling always sends an empty id list.
			this.Clean();
			this.MessengerInstance.Send(
				new ModalDialogClosedMessage<ComponentMassEditCloseMessage>(new ComponentMassEditCloseMessage(new List<int>())));
		}

		private void SaveCommandExecute()
		{
			//pokud jsou data nevalidn√≠, tak oznaƒç√≠me jako nezvalidn√≠ a vyp√≠≈°eme do InfoBaru
			int invalidCount = this.ValidateItems();
			// For example, with 3 of 10 items invalid, the warning is formatted with 3 and nothing
			// is saved or sent.
			if (invalidCount > 0)
			{
				this.InfoBar.SetWarning(String.Format(CommonStrings.SomeItemsAreNotValid, invalidCount));
				return;
			}
			this.IsBusy = true;
			// The custom header is set before the work starts, so the busy indicator shows the
			// saving text for the whole EndEdit call.
			this.BusyService.SetCustomHeader(CommonStrings.Saving);
			this.UiServicesFacade.DispatcherService.RunAsyncAndContinue(
				this.EndEdit,
				() =>
				{
					this.IsBusy = false;
					// The close message lists the ids of every item in the edit list, not only the
					// modified ones.
					this.MessengerInstance.Send(
						new ModalDialogClosedMessage<ComponentMassEditCloseMessage>(
							new ComponentMassEditCloseMessage(this.ItemsToEdit.Select(x => x.Id).ToList())));
				},
				e =>
				{
					this.IsBusy = false;
					// Any failure in EndEdit, including a fail response from the command bus,
					// shows the same generic error. No close message is sent, so the dialog stays
					// open.
					this.InfoBar.SetError(CommonStrings.UnknownError);
				});
		}
		#endregion
	}
}
