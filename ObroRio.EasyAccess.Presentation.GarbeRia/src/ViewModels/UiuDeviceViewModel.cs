/*
 * Presents one UIU device for viewing and editing. It splits the device into six interface slots,
 * one UiuComponentViewModelItem per UiuComponent1..6. Details and transfer history are loaded
 * through the dispatcher, then OnSetEntity rebuilds the six slots and the transfer collections are
 * refilled. Assigning or unassigning a component edits the shared availableComponents snapshot in
 * memory, then revalidates and recomputes the candidate list of every slot. Live state comes from
 * a pooled device manager, which is connected, read and disconnected in ReadInterfaceData. The
 * slot array exists only after OnSetEntity has run, so the slot getters, InitializeData and the
 * status methods depend on that order.
 */
namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Threading.Tasks;
  using System.Windows.Input;

  using GalleTec.Utility.Core.Collections;
  using ObroRio.EasyAccess.Common.Core.Philosophy;
  using ObroRio.EasyAccess.Common.Core.Services;
  using ObroRio.EasyAccess.Common.Localization.Presentation.SeaNet;
  using ObroRio.EasyAccess.Common.Services;
  using ObroRio.EasyAccess.Common.Services.Changes;
  using ObroRio.EasyAccess.Common.Services.Security;
  using ObroRio.EasyAccess.Common.Services.Security.Data;
  using ObroRio.EasyAccess.Common.Services.SeaNet;
  using ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu;
  using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet;
  using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
  using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
  using ObroRio.EasyAccess.Data.Model.Components;
  using ObroRio.EasyAccess.Data.Model.GarbeRia;
  using ObroRio.EasyAccess.Presentation.Common.Commands;
  using ObroRio.EasyAccess.Presentation.Common.Messages;
  using ObroRio.EasyAccess.Presentation.Common.ViewModels;

  using Utility.Logging;

  public class UiuDeviceViewModel : GarbeRiaDeviceViewModel<UiuDevice>, IClickableId
  {
    /// <summary>
    /// Names of the entity's UiuComponent1 property, resolved once in the constructor. The same
    /// holds for the five fields below. Each name is handed to the matching slot item in
    /// OnSetEntity.
    /// </summary>
    private readonly string uiu1PropertyName;

    private readonly string uiu2PropertyName;

    private readonly string uiu3PropertyName;

    private readonly string uiu4PropertyName;

    private readonly string uiu5PropertyName;

    private readonly string uiu6PropertyName;

    private readonly IUiuManager uiuManager;

    private readonly IComponentsManager componentsManager;

    private readonly IChangeHandlerManager changeHandlerManager;

    private readonly ICurrentUserManager currentUserManager;

    private readonly IMediaManager mediaManager;

    private readonly ILogger logger;

    /// <summary>
    /// Always six items when set: index 0 backs UiuComponent1 and index 5 backs UiuComponent6. It
    /// stays null until OnSetEntity first runs, so the slot getters and status loops would throw a
    /// NullReferenceException before that.
    /// </summary>
    private UiuComponentViewModelItem[] uiuComponentsViewModelItems;

    /// <summary>
    /// Snapshot filled by InitializeData. Assignment changes edit these objects in place
    /// (UiuDeviceId, UiuDevice, UiuNumber), which is what ResetAvailableComponentsForInterfaces
    /// filters on afterwards.
    /// </summary>
    private ElectronicComponent[] availableComponents;

    /// <summary>
    /// Created on first read of Transfers. It is cleared and refilled on every successful load.
    /// </summary>
    private ObservableCollection<TransferViewModelItem> transfers;

    /// <summary>
    /// Created on first read of ComponentTransfers. It holds the transfers of every component
    /// assigned to this device, flattened into one list.
    /// </summary>
    private ObservableCollection<TransferViewModelItem> componentTransfers;

    /// <summary>
    /// Model value read from the live device by ReadInterfaceData. It takes precedence over the
    /// stored entity model in the Model getter.
    /// </summary>
    private string deviceModel;

    private SafeRelayCommand idLinkClickedCommand;

    public UiuDeviceViewModel(
      IJobManager jobManager,
      IUiuManager uiuManager,
      ISeaNetMessenger seaNetMessenger,
      IUiuDeviceManagerPool seaNetDeviceManagerPool,
      IComponentsManager componentsManager,
      IChangeHandlerManager changeHandlerManager,
      ICurrentUserManager currentUserManager,
      IMediaManager mediaManager,
      IUnitOfWorkService unitOfWork,
      IUiServicesFacade uiServicesFacade,
      ILogger logger,
      ViewModelParameters viewModelParameters = null)
      : base(uiuManager.UiuManipulator, seaNetMessenger, seaNetDeviceManagerPool, uiuManager, jobManager, unitOfWork, uiServicesFacade, viewModelParameters)
    {
      // Only jobManager, uiuManager and componentsManager are rejected when null. The other
      // dependencies are stored as given.
      if (jobManager == null)
      {
        throw new ArgumentNullException("jobManager");
      }

      if (uiuManager == null)
      {
        throw new ArgumentNullException("uiuManager");
      }

      if (componentsManager == null)
      {
        throw new ArgumentNullException("componentsManager");
      }

      this.uiuManager = uiuManager;
      this.componentsManager = componentsManager;
      this.changeHandlerManager = changeHandlerManager;
      this.currentUserManager = currentUserManager;
      this.mediaManager = mediaManager;
      this.logger = logger;

      // The two private commands are passed into every slot item in OnSetEntity, so the slots, not
      // the view, invoke assignment changes and validation. The reload command can execute only
      // when ReadOnlyView is false.
      this.UiuComponentAssignmentChanged = new SafeRelayCommand<Tuple<int?, int?>>(this.UiuComponentAssignmentChangedExecute, this.logger);
      this.ValidateUiuCommand = new SafeRelayCommand(this.ValdiateUiuCommandExecute, this.logger);
      this.ReloadDeviceAndReadInterfaceDataCommand = new SafeRelayCommand<Action>(this.ReloadDeviceAndReadInterfaceDataCommandExecute, a => !this.ReadOnlyView);

      // Resolved from expressions so the slot items receive the exact property names of the
      // entity's six component properties.
      this.uiu1PropertyName = this.GetPropertyName(() => this.Entity.UiuComponent1);
      this.uiu2PropertyName = this.GetPropertyName(() => this.Entity.UiuComponent2);
      this.uiu3PropertyName = this.GetPropertyName(() => this.Entity.UiuComponent3);
      this.uiu4PropertyName = this.GetPropertyName(() => this.Entity.UiuComponent4);
      this.uiu5PropertyName = this.GetPropertyName(() => this.Entity.UiuComponent5);
      this.uiu6PropertyName = this.GetPropertyName(() => this.Entity.UiuComponent6);

      // Computed once from the UiuEdit permission. The shown code never sets it again, so a
      // permission change is not picked up by this instance.
      this.ReadOnlyView = !this.currentUserManager.CanExecute(SeaNetActions.UiuEdit);
    }

    public bool ReadOnlyView { get; private set; }
    
    protected override ModifiedEntityType ModifiedEntityType
    {
      get
      {
        return ModifiedEntityType.UiuDevice;
      }
    }
    
    public int MaxComponentCount
    {
      get
      {
        return this.Entity.MaxComponentCount;
      }
    }

    public string Model
    {
      get
      {
        // A non-whitespace deviceModel wins. Otherwise the entity's Model is used, and if that is
        // null, deviceModel itself is returned. For example, deviceModel " " with a null
        // Entity.Model returns " ".
        return string.IsNullOrWhiteSpace(this.deviceModel) ? this.Entity.Model ?? this.deviceModel : this.deviceModel;
      }

      private set
      {
        this.deviceModel = value;
        this.RaisePropertyChanged(() => Model);
      }
    }

    public UiuComponentViewModelItem UiuComponent1
    {
      get
      {
        return this.uiuComponentsViewModelItems[0];
      }
    }

    public UiuComponentViewModelItem UiuComponent2
    {
      get
      {
        return this.uiuComponentsViewModelItems[1];
      }
    }

    public UiuComponentViewModelItem UiuComponent3
    {
      get
      {
        return this.uiuComponentsViewModelItems[2];
      }
    }

    public UiuComponentViewModelItem UiuComponent4
    {
      get
      {
        return this.uiuComponentsViewModelItems[3];
      }
    }

    public UiuComponentViewModelItem UiuComponent5
    {
      get
      {
        return this.uiuComponentsViewModelItems[4];
      }
    }

    public UiuComponentViewModelItem UiuComponent6
    {
      get
      {
        return this.uiuComponentsViewModelItems[5];
      }
    }

    /// <summary>
    /// Lazily filtered on each enumeration, so it lists only slots with a component currently
    /// assigned.
    /// </summary>
    public IEnumerable<UiuComponentViewModelItem> UiuComponentsViewModelList
    {
      get
      {
        return this.uiuComponentsViewModelItems.Where(uc => uc.ElectronicComponentId.HasValue);
      }
    }

    public ObservableCollection<TransferViewModelItem> Transfers
    {
      get { return this.transfers ?? (this.transfers = new ObservableCollection<TransferViewModelItem>()); }
    }

    public ObservableCollection<TransferViewModelItem> ComponentTransfers
    {
      get
      {
        return this.componentTransfers ?? (this.componentTransfers = new ObservableCollection<TransferViewModelItem>());
      }
    }

    private ICommand UiuComponentAssignmentChanged { get; set; }

    private ICommand ValidateUiuCommand { get; set; }
    
    public ICommand ReloadDeviceAndReadInterfaceDataCommand { get; private set; }

    /// <summary>
    /// Built on first access. It cannot execute while Id is 0.
    /// </summary>
    public ICommand IdLinkClicked
    {
      get
      {
        return this.idLinkClickedCommand
          ?? (this.idLinkClickedCommand = new SafeRelayCommand(this.OnIdLinkClicked, () => Id != 0));
      }
    }

    /// <summary>
    /// Replaces all six slot items each time an entity is set. State put on the old items, such as
    /// AvailableComponents, interface statuses and RecentUiuComponent, is not carried over, so
    /// callers must reapply it afterwards.
    /// </summary>
    protected override void OnSetEntity(UiuDevice newEntity)
    {
      // The base call runs first. The slot-enabled flags below read MaxComponentCount from
      // this.Entity, not from newEntity.
      base.OnSetEntity(newEntity);

      // Slot n is enabled when MaxComponentCount >= n. With a MaxComponentCount of 4, slots 1 to 4
      // get true and slots 5 and 6 get false.
      this.uiuComponentsViewModelItems = new[]
                                         {
                                           new UiuComponentViewModelItem(
                                             newEntity.Id,
                                             newEntity.UiuComponent1,
                                             this.UiuComponentAssignmentChanged,
                                             this.ValidateUiuCommand,
                                             this.uiu1PropertyName,
                                             this.ErrorStack,
                                             this.JobTriggeringHandler,
                                             this.MaxComponentCount >= 1),
                                           new UiuComponentViewModelItem(
                                             newEntity.Id,
                                             newEntity.UiuComponent2,
                                             this.UiuComponentAssignmentChanged,
                                             this.ValidateUiuCommand,
                                             this.uiu2PropertyName,
                                             this.ErrorStack,
                                             this.JobTriggeringHandler,
                                             this.MaxComponentCount >= 2),
                                           new UiuComponentViewModelItem(
                                             newEntity.Id,
                                             newEntity.UiuComponent3,
                                             this.UiuComponentAssignmentChanged,
                                             this.ValidateUiuCommand,
                                             this.uiu3PropertyName,
                                             this.ErrorStack,
                                             this.JobTriggeringHandler,
                                             this.MaxComponentCount >= 3),
                                           new UiuComponentViewModelItem(
                                             newEntity.Id,
                                             newEntity.UiuComponent4,
                                             this.UiuComponentAssignmentChanged,
                                             this.ValidateUiuCommand,
                                             this.uiu4PropertyName,
                                             this.ErrorStack,
                                             this.JobTriggeringHandler,
                                             this.MaxComponentCount >= 4),
                                           new UiuComponentViewModelItem(
                                             newEntity.Id,
                                             newEntity.UiuComponent5,
                                             this.UiuComponentAssignmentChanged,
                                             this.ValidateUiuCommand,
                                             this.uiu5PropertyName,
                                             this.ErrorStack,
                                             this.JobTriggeringHandler,
                                             this.MaxComponentCount >= 5),
                                           new UiuComponentViewModelItem(
                                             newEntity.Id,
                                             newEntity.UiuComponent6,
                                             this.UiuComponentAssignmentChanged,
                                             this.ValidateUiuCommand,
                                             this.uiu6PropertyName,
                                             this.ErrorStack,
                                             this.JobTriggeringHandler,
                                             this.MaxComponentCount >= 6)
                                         };
    }
    
    /// <summary>
    /// LoadData runs through the dispatcher service. OnDataLoaded receives its result on success
    /// and OnLoadDetailFailed receives the exception on failure. doneCallback is passed along to
    /// RunAsyncAndContinue.
    /// </summary>
    protected override void LoadDataAsync(Action doneCallback)
    {
      this.UiServices.DispatcherService.RunAsyncAndContinue(this.LoadData, this.OnDataLoaded, this.OnLoadDetailFailed, doneCallback);
    }

    /// <summary>
    /// Item1 is the device, Item2 holds the transfers of the device itself and Item3 holds the
    /// transfers of its assigned components. The locking plan philosophy is read once and shared by
    /// every item: the last argument is true unless the philosophy is FocusPro.
    /// </summary>
    private void OnDataLoaded(Tuple<UiuDevice, IEnumerable<ObroRio.EasyAccess.Data.ReadStore.Jobs.Transfer>, IEnumerable<ObroRio.EasyAccess.Data.ReadStore.Jobs.Transfer>> data)
    {
      // Setting the entity first rebuilds the slot items before the transfer lists are refilled.
      this.SetEntity(data.Item1);

      var changeTranslationManager = new ChangeTranslationManager(changeHandlerManager);
      Philosophy currentPlanLockType = this.currentUserManager.GetCurrentLockingPlanPhilosophy();

      // Clearing before adding keeps repeated loads from duplicating rows.
      this.Transfers.Clear();
      foreach (var transfer in data.Item2)
      {
        this.Transfers.Add(new TransferViewModelItem(transfer, this.JobManager, changeTranslationManager, this.logger, currentPlanLockType != Philosophy.FocusPro));
      }

      this.ComponentTransfers.Clear();
      foreach (var transfer in data.Item3)
      {
        this.ComponentTransfers.Add(new TransferViewModelItem(transfer, this.JobManager, changeTranslationManager, this.logger, currentPlanLockType != Philosophy.FocusPro));
      }

      // Busy is cleared here on success and in OnLoadDetailFailed on failure.
      this.IsBusy = false;
    }

    /// <summary>
    /// Issues one component transfer query per assigned slot. For example, slots holding components
    /// 7 and 9 give two GetTransfersForComponent calls, concatenated in UiuComponents order into
    /// Item3. The ?? 0 fallback is never reached because of the HasValue filter. ToList runs the
    /// queries here rather than later, when OnDataLoaded enumerates them.
    /// </summary>
    private Tuple<UiuDevice, IEnumerable<ObroRio.EasyAccess.Data.ReadStore.Jobs.Transfer>, IEnumerable<ObroRio.EasyAccess.Data.ReadStore.Jobs.Transfer>> LoadData()
    {
      UiuDevice uiu = this.uiuManager.GetUiuWithDetails(this.Id);
      var transfers = this.JobManager.GetTransfersForUiu(this.Id);
      var componentTransfers = uiu.UiuComponents.Where(uiuComponent => uiuComponent.ElectronicComponentId.HasValue).Select(uiuComponent => this.JobManager.GetTransfersForComponent(uiuComponent.ElectronicComponentId ?? 0)).ToList();

      return new Tuple<UiuDevice, IEnumerable<ObroRio.EasyAccess.Data.ReadStore.Jobs.Transfer>, IEnumerable<ObroRio.EasyAccess.Data.ReadStore.Jobs.Transfer>>(uiu, transfers, componentTransfers.SelectMany(x => x).CastToList());
    }

    /// <summary>
    /// Clears busy, logs the exception and shows an error info bar. The entity and transfer lists
    /// keep whatever they held before.
    /// </summary>
    private void OnLoadDetailFailed(Exception obj)
    {
      this.IsBusy = false;
      this.logger.Error(obj, "Loading the interface unit details failed.");
      this.MessengerInstance.Send(OpenInfoBarMessage.CreateError(ObroRio.EasyAccess.Common.Localization.Presentation.Devices.DevicesStrings.DeviceDetailsLoadFailedInfoBarMessage));
    }

    /// <summary>
    /// Refetches and resets only the entity, which rebuilds the slots. Transfers,
    /// availableComponents and the slots' candidate lists are not reloaded here.
    /// </summary>
    public override void ResetEntity(int id)
    {
      UiuDevice refetchedDevice = this.uiuManager.GetUiuWithDetails(id);
      this.SetEntity(refetchedDevice);
    }

    /// <summary>
    /// Needs the slot items to exist, because ResetAvailableComponentsForInterfaces reads every
    /// UiuComponentN.
    /// </summary>
    public void InitializeData()
    {
      this.availableComponents = this.uiuManager.GetAvailableComponentsForUiu(this.Id).ToArray();
      this.ResetAvailableComponentsForInterfaces();
    }

    /// <summary>
    /// Item1 is the component id leaving a slot and Item2 is the id entering it. For (3, 5),
    /// component 3 is freed and component 5 is bound to this device. Validation and the candidate
    /// lists are then recomputed, so other slots see 3 as free and 5 as taken. Unassigning runs
    /// first, so a tuple such as (5, 5) leaves 5 assigned.
    /// </summary>
    private void UiuComponentAssignmentChangedExecute(Tuple<int?, int?> changedComponentIds)
    {
      if (changedComponentIds.Item1.HasValue)
      {
        this.UnassignComponentFromUiu(changedComponentIds.Item1.Value);
      }

      if (changedComponentIds.Item2.HasValue)
      {
        this.AssignComponentToUiu(changedComponentIds.Item2.Value);
      }

      this.Validate();
      this.ResetAvailableComponentsForInterfaces();
    }

    private void ValdiateUiuCommandExecute()
    {
      this.Validate();
    }

    /// <summary>
    /// Marks the device unavailable and clears the summary and statuses before reloading. Interface
    /// data is read only if ReloadDeviceAsync reports success. doneCallback is invoked on both
    /// paths that return normally.
    /// </summary>
    private async void ReloadDeviceAndReadInterfaceDataCommandExecute(Action doneCallback)
    {
      this.IsAvailable = false;
      this.SynchronizationSummary = string.Empty;
      this.ClearInterfaceStatuses();

      var deviceReloaded = await this.ReloadDeviceAsync();

      if (!deviceReloaded)
      {
        this.InvokeDoneCallback(doneCallback);
        return;
      }

      await this.ReadInterfaceData();

      this.InvokeDoneCallback(doneCallback);
    }

    /// <summary>
    /// A component is offered to a slot when it is free (UiuDeviceId null) or already sits in that
    /// same slot of this device. For example, component 5 held by slot 2 of this device appears
    /// only in slot 2's list. A component bound to another device appears in no list. Each call
    /// builds new collections for all six slots.
    /// </summary>
    private void ResetAvailableComponentsForInterfaces()
    {
      this.UiuComponent1.AvailableComponents = new ObservableCollection<ElectronicComponentItem>(
        this.availableComponents.Where(
          c => c.UiuDeviceId == null || (c.UiuDeviceId == this.Id && c.Id == this.UiuComponent1.ElectronicComponentId))
          .Select(
            ec => new ElectronicComponentItem(ec, this.componentsManager, null, false, false)));
      this.UiuComponent2.AvailableComponents = new ObservableCollection<ElectronicComponentItem>(
        this.availableComponents.Where(
          c => c.UiuDeviceId == null || (c.UiuDeviceId == this.Id && c.Id == this.UiuComponent2.ElectronicComponentId))
          .Select(
            ec => new ElectronicComponentItem(ec, this.componentsManager, null, false, false)));
      this.UiuComponent3.AvailableComponents = new ObservableCollection<ElectronicComponentItem>(
        this.availableComponents.Where(
          c => c.UiuDeviceId == null || (c.UiuDeviceId == this.Id && c.Id == this.UiuComponent3.ElectronicComponentId))
          .Select(
            ec => new ElectronicComponentItem(ec, this.componentsManager, null, false, false)));
      this.UiuComponent4.AvailableComponents = new ObservableCollection<ElectronicComponentItem>(
        this.availableComponents.Where(
          c => c.UiuDeviceId == null || (c.UiuDeviceId == this.Id && c.Id == this.UiuComponent4.ElectronicComponentId))
          .Select(
            ec => new ElectronicComponentItem(ec, this.componentsManager, null, false, false)));
      this.UiuComponent5.AvailableComponents = new ObservableCollection<ElectronicComponentItem>(
        this.availableComponents.Where(
          c => c.UiuDeviceId == null || (c.UiuDeviceId == this.Id && c.Id == this.UiuComponent5.ElectronicComponentId))
          .Select(
            ec => new ElectronicComponentItem(ec, this.componentsManager, null, false, false)));
      this.UiuComponent6.AvailableComponents = new ObservableCollection<ElectronicComponentItem>(
        this.availableComponents.Where(
          c => c.UiuDeviceId == null || (c.UiuDeviceId == this.Id && c.Id == this.UiuComponent6.ElectronicComponentId))
          .Select(
            ec => new ElectronicComponentItem(ec, this.componentsManager, null, false, false)));
    }

    /// <summary>
    /// An id missing from the snapshot is ignored. Otherwise the component loses its device link,
    /// and UiuNumber is reset to 0.
    /// </summary>
    private void UnassignComponentFromUiu(int componentId)
    {
      ElectronicComponent formerlyAssignedComponent = this.availableComponents.FirstOrDefault(c => c.Id == componentId);

      if (formerlyAssignedComponent == null)
      {
        return;
      }

      formerlyAssignedComponent.UiuDeviceId = null;
      formerlyAssignedComponent.UiuDevice = null;
      formerlyAssignedComponent.UiuNumber = 0;
    }

    /// <summary>
    /// Single throws if the id is missing from availableComponents or occurs more than once. The
    /// component takes this device's Number as its UiuNumber.
    /// </summary>
    private void AssignComponentToUiu(int componentId)
    {
      ElectronicComponent lockComponent = this.availableComponents.Single(c => c.Id == componentId);
      lockComponent.UiuDeviceId = this.Id;
      lockComponent.UiuDevice = this.Entity;
      lockComponent.UiuNumber = this.Number;
    }

    /// <summary>
    /// Every slot is reset to a zero status first. Slots absent from statuses, or all slots when
    /// statuses is null, therefore end up cleared rather than keeping old values. Matching is by
    /// InterfaceNumber, and the first match wins.
    /// </summary>
    private void SetInterfaceStatuses(InterfaceStatus[] statuses)
    {
      this.ClearInterfaceStatuses();

      if (statuses == null)
      {
        return;
      }

      foreach (var uiuComponentsViewModelItem in this.uiuComponentsViewModelItems)
      {
        var status = statuses.FirstOrDefault(s => s.Number == uiuComponentsViewModelItem.InterfaceNumber);

        if (status != null)
        {
          uiuComponentsViewModelItem.SetUiuComponentStatus(status);
        }
      }
    }

    private void ClearInterfaceStatuses()
    {
      foreach (var uiuComponentsViewModelItem in this.uiuComponentsViewModelItems)
      {
        // A status of zeros for the slot's own interface number serves as the cleared state.
        var status = new InterfaceStatus(uiuComponentsViewModelItem.InterfaceNumber, 0, 0);
        uiuComponentsViewModelItem.SetUiuComponentStatus(status);
      }
    }

    private void OnIdLinkClicked()
    {
      // Asks for the UiuGrid view to open with this device's Id in focus.
      this.MessengerInstance.Send(new OpenViewWithFocusMessage("UiuGrid", this.Id));
    }

    private void InvokeDoneCallback(Action doneCallback)
    {
      if (doneCallback != null)
      {
        doneCallback();
      }
    }

    /// <summary>
    /// Marks the device unavailable and waits 2000 ms before reloading. It then reads interface
    /// data only if the reload succeeded. Unlike the reload command it takes no callback and does
    /// not clear statuses itself, although ReadInterfaceData clears them.
    /// </summary>
    internal override async Task CheckConnection()
    {
      this.IsAvailable = false;
      await Task.Delay(2000);

      var deviceReloaded = await this.ReloadDeviceAsync();

      if (!deviceReloaded)
      {
        return;
      }

      await this.ReadInterfaceData();
    }

    /// <summary>
    /// Starts from an empty summary and cleared statuses. A missing pool entry, or one that is not
    /// an IUiuDeviceManager, reports DeviceNotAvailable. A device that is not Programmed returns
    /// silently, and a failed TryConnect reports ConnectionNotSuccessful. After connecting, the
    /// model and network properties are copied from the device.
    /// </summary>
    private async Task ReadInterfaceData()
    {
      this.SynchronizationSummary = string.Empty;
      this.ClearInterfaceStatuses();

      var device = this.GarbeRiaDeviceManagerPool.GetDeviceManager(this.Id) as IUiuDeviceManager;

      if (device == null)
      {
        this.SynchronizationSummary = SeaNetDeviceStrings.DeviceNotAvailable;
        return;
      }

      if (device.FunctionalStatusId != SeaNetFunctionalStatus.Programmed)
      {
        return;
      }
      
      var inline = await device.TryConnect();

      if (!inline)
      {
        this.SynchronizationSummary = SeaNetDeviceStrings.ConnectionNotSuccessful;
        return;
      }

      this.SoftwareVersion = device.SoftwareVersion;
      // Goes through the private setter so views are notified and deviceModel takes precedence in
      // the getter.
      this.Model = device.Model;
      this.DefaultGateway = device.DefaultGateway;
      this.SubnetMask = device.SubnetMask;

      InterfaceStatus[] states = null;
      try
      {
        states = await device.ReadInterfaceStatuses();
      }
      catch (Exception)
      {
        // On failure states stays null, and SetInterfaceStatuses then leaves every slot cleared.
        this.SynchronizationSummary = SeaNetDeviceStrings.UnknownSynchronizationError;
      }

      this.SetInterfaceStatuses(states);

      var lockConfigurationRead = false;
      try
      {
        // Each entry is attached to the slot with the same InterfaceNumber. Entries for interface
        // numbers without a slot are skipped.
        var interfaceLockConfiguration = await device.ReadLockInterfaceConfiguration();
        foreach (var uiuComponent in interfaceLockConfiguration)
        {
          var viewModel = this.uiuComponentsViewModelItems.FirstOrDefault(u => u.InterfaceNumber == uiuComponent.InterfaceNumber);

          if (viewModel != null)
          {
            viewModel.RecentUiuComponent = uiuComponent;
          }
        }

        lockConfigurationRead = true;
      }
      catch (Exception)
      {
        this.SynchronizationSummary = SeaNetDeviceStrings.UnknownSynchronizationError;
      }

      // Disconnect is reached whether or not reading the lock configuration threw.
      await device.TryDisconnect();

      // A successful lock configuration read empties the summary, even over an error set by a
      // failed status read. For example, a status read that throws followed by a lock read that
      // succeeds ends with an empty summary.
      if (lockConfigurationRead)
      {
        this.SynchronizationSummary = string.Empty;
      }
    }
  }
}
