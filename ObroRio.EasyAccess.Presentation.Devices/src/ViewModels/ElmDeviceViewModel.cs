/*
 * Backs the editor for one ELM device entity. Each editable property writes straight into the
 * entity, validates that field and raises its change notice. The status text and status type come
 * from the stored status id, but a synchronizing flag overrides it; messenger messages and each
 * entity load keep that flag current. Expanding a row loads the device's transfer jobs and denied
 * media through the dispatcher service. IsBusy and IsExpanded hold that expand and collapse cycle
 * in order. On a concurrency conflict while saving, values changed locally win over database
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Command;
using GalleTec.Protocols.Seams.Core;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.ElmDevice;
using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public class ElmDeviceViewModel : EditableEntityWithHierarchyViewModel<ElmDevice>, IEntityViewModelWithDetails<ElmDevice>, ICreateEntityViewModel<ElmDevice>, IResetEntity
    {
        private readonly IElmManager elmManager;
        private readonly IElmDeviceManager elmDeviceManager;
        private readonly IJobManager jobManager;
        private readonly IMediaManager mediaManager;
        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly ILogger logger;
        private ObservableCollection<TransferViewModelItem> jobs;
        private ObservableCollection<FocusPlusElectronicMedium> killMediaList;
        private bool isSynchronizing;

        public ElmDeviceViewModel(IElmManager elmManager, IElmDeviceManager elmDeviceManager, IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServicesFacade, IEntryPointMapPositionManager entryPointPositionManager, IJobManager jobManager, IMediaManager mediaManager, IChangeHandlerManager changeHandlerManager, ILogger logger, ViewModelParameters viewModelParameters = null)
            : base(elmManager.DeviceManipulator, unitOfWork, uiServicesFacade, entryPointPositionManager, viewModelParameters)
        {
            this.elmManager = elmManager;
            this.elmDeviceManager = elmDeviceManager;
            this.jobManager = jobManager;
            this.mediaManager = mediaManager;
            this.changeHandlerManager = changeHandlerManager;
            this.logger = logger;
            // Every ElmSynchronizingMessage reaches this instance, so the handler must drop
            // messages that belong to other devices.
            MessengerInstance.Register<ElmSynchronizingMessage>(this, HandleElmSynchronizingMessage);
        }

        #region Entity properties

        /// <summary>
        /// Each entity property below follows the same pattern: assign to Entity first so that
        /// Validate sees the new value, then raise the notice so bound controls refresh.
        /// </summary>
        public string DeviceName
        {
            get => Entity.DeviceName;
            set
            {
                Entity.DeviceName = value;
                Validate(() => DeviceName, p => p.DeviceName);
                RaisePropertyChanged(() => DeviceName);
            }
        }

        public string SerialNumber
        {
            get => Entity.SerialNumber;
            set
            {
                Entity.SerialNumber = value;
                Validate(() => SerialNumber, p => p.SerialNumber);
                RaisePropertyChanged(() => SerialNumber);
            }
        }

        public string Note
        {
            get => Entity.Note;
            set
            {
                Entity.Note = value;
                Validate(() => Note, p => p.Note);
                RaisePropertyChanged(() => Note);
            }
        }

        public string SoftwareVersion
        {
            get => Entity.SoftwareVersion;
            set
            {
                Entity.SoftwareVersion = value;
                Validate(() => SoftwareVersion, p => p.SoftwareVersion);
                RaisePropertyChanged(() => SoftwareVersion);
            }
        }

        public string RoomName
        {
            get => Entity.RoomName;
            set
            {
                Entity.RoomName = value;
                Validate(() => RoomName, p => p.RoomName);
                RaisePropertyChanged(() => RoomName);
            }
        }

        public string DoorNumber
        {
            get => Entity.DoorNumber;
            set
            {
                Entity.DoorNumber = value;
                Validate(() => DoorNumber, p => p.DoorNumber);
                RaisePropertyChanged(() => DoorNumber);
            }
        }

        public bool DhcpEnabled
        {
            get => Entity.DhcpEnabled;
            set
            {
                Entity.DhcpEnabled = value;
                Validate(() => DhcpEnabled, p => p.DhcpEnabled);
                RaisePropertyChanged(() => DhcpEnabled);
            }
        }

        public string Ip
        {
            get => Entity.Ip;
            set
            {
                Entity.Ip = value;
                Validate(() => Ip, p => p.Ip);
                RaisePropertyChanged(() => Ip);
            }
        }

        public string DefaultGateway
        {
            get => Entity.DefaultGateway;
            set
            {
                Entity.DefaultGateway = value;
                Validate(() => DefaultGateway, p => p.DefaultGateway);
                RaisePropertyChanged(() => DefaultGateway);
            }
        }

        public string SubnetMask
        {
            get => Entity.SubnetMask;
            set
            {
                Entity.SubnetMask = value;
                Validate(() => SubnetMask, p => p.SubnetMask);
                RaisePropertyChanged(() => SubnetMask);
            }
        }
        #endregion
        /// <summary>
        /// The localized text for the effective status id serves as a format string, and
        /// Entity.LastStatusResponse fills its {0} placeholder. For example, a template "Error:
        /// {0}" with response "timeout" gives "Error: timeout". While synchronizing, the
        /// synchronizing text is used whatever the stored id is.
        /// </summary>
        public string Status => string.Format(elmManager.GetElmStatusLocalization(ElmStatusId, global::ObroRio.EasyAccess.Common.Localization.Model.ElmDevice.ElmStatus.EnumNames.ResourceManager), Entity.LastStatusResponse);

        public ElmStatusType StatusType
        {
            get
            {
                // Only New, Connected and Synchronizing have their own type, and any other status
                // id maps to Error.
                switch (ElmStatusId)
                {
                    case ElmStatus.New:
                        return ElmStatusType.New;
                    case ElmStatus.Connected:
                        return ElmStatusType.Connected;
                    case ElmStatus.Synchronizing:
                        return ElmStatusType.Synchronizing;
                    default:
                        return ElmStatusType.Error;
                }
            }
        }


        public ObservableCollection<TransferViewModelItem> Jobs
        {
            get { return jobs; }
            private set
            {
                jobs = value;
                RaisePropertyChanged(() => Jobs);
            }
        }

        public ObservableCollection<FocusPlusElectronicMedium> KillMediaList
        {
            get { return killMediaList; }
            private set
            {
                killMediaList = value;
                RaisePropertyChanged(() => KillMediaList);
            }
        }

        /// <summary>
        /// Set true after a load succeeds or fails, and false only by CollapseDetails, so it means
        /// the row is open, not that the data loaded.
        /// </summary>
        public bool IsExpanded { get; private set; }


        /// <summary>
        /// The local flag takes precedence over the stored id. A device stored as Connected still
        /// reports Synchronizing while the flag is true.
        /// </summary>
        private int ElmStatusId => isSynchronizing ? ElmStatus.Synchronizing : Entity.ElmStatusId;


        /// <summary>
        /// Reloads only a row that is already open. A closed row is refused through the helper,
        /// which is also handed the callback.
        /// </summary>
        public void RefreshExpandedDetails(Action doneCallback)
        {
            if (!IsExpanded)
            {
                ExpandHelper.RefuseExpandAction(doneCallback: doneCallback);
                return;
            }

            IsBusy = true;

            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// A row that is still loading is refused, so two loads never overlap. When the grid raises
        /// the request, it is allowed and handled at once, and the row opens while its data loads.
        /// When the call comes from code, args is null.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// Refused while busy, so a running load cannot finish after the collapse and set
        /// IsExpanded back to true. Clearing both collections releases the detail data until the
        /// next expand.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }

            Jobs = null;
            KillMediaList = null;

            IsExpanded = false;

            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// The new item is passed to InsertOrUpdate, and IsNew is set before SetEntity, so the
        /// entity is already flagged as new while it is being set.
        /// </summary>
        public void CreateEntity()
        {
            var item = Manipulator.CreateNew();
            Manipulator.InsertOrUpdate(item);
            IsNew = true;

            SetEntity(item);
        }

        /// <summary>
        /// Replaces the edited entity with a fresh copy from elmManager, including its details,
        /// which drops unsaved local changes from this view model.
        /// </summary>
        public void ResetEntity(int id)
        {
            var elm = elmManager.GetElmWithDetails(id);
            SetEntity(elm);
        }

        protected override void OnEndEdit()
        {
            base.OnEndEdit();

            ApplyHierarchyChange();
        }

        protected override void OnSetEntity(ElmDevice newEntity)
        {
            // The synchronizing flag is read again from elmDeviceManager before the base class
            // takes the entity. Status and StatusType then start from the manager's current state
            // instead of a stale message.
            isSynchronizing = elmDeviceManager.IsElmSynchronizing(Id);
            base.OnSetEntity(newEntity);
        }

        /// <summary>
        /// Resolves a conflict field by field. A property whose current value differs from its
        /// original was edited here and keeps the local value, and every other property takes the
        /// database value. Example: locally DeviceName went A→B while another user changed it A→C
        /// and set Note to X. The result is DeviceName B and Note X. Original values are reset to
        /// the database row, so a retried save no longer conflicts. The method returns true in
        /// every case.
        /// </summary>
        protected override bool HandleDbUpdateConcurrency(DbEntityEntry entry)
        {
            DbPropertyValues databaseValues = entry.GetDatabaseValues();
            DbPropertyValues resolvedValues = databaseValues.Clone();

            foreach (string propertyName in entry.CurrentValues.PropertyNames)
            {
                object current = entry.CurrentValues[propertyName];
                if (!Object.Equals(current, entry.OriginalValues[propertyName]))
                    resolvedValues[propertyName] = current;
            }

            entry.OriginalValues.SetValues(databaseValues);
            entry.CurrentValues.SetValues(resolvedValues);
            return true;
        }

        private void LoadDetailsAsync(Action doneCallback)
        {
            IsBusy = true;
            // LoadData is passed in as the work. The lambda receives its tuple and fills both
            // lists, marks the row open and clears IsBusy. Errors go to OnLoadDetailFailed, and
            // doneCallback is passed along as well.
            UiServices.DispatcherService.RunAsyncAndContinue(LoadData,
                data =>
                {
                    Jobs = new ObservableCollection<TransferViewModelItem>(data.Item1);
                    KillMediaList = new ObservableCollection<FocusPlusElectronicMedium>(data.Item2);
                    IsExpanded = true;
                    IsBusy = false;
                }, OnLoadDetailFailed, doneCallback);
        }

        /// <summary>
        /// IsBusy is cleared even on failure, so later expand and collapse requests are not refused
        /// forever. The row stays open with its previous lists, which are null after a collapse,
        /// and an error info bar is shown.
        /// </summary>
        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            IsExpanded = true;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(DevicesStrings.DeviceDetailsLoadFailedInfoBarMessage));
        }

        /// <summary>
        /// Item1 holds the device's transfers, each wrapped with a single shared
        /// ChangeTranslationManager. Item2 holds the denied media, resolved by id against all
        /// FocusPlus media of the current locking plan, so each item carries full access profile
        /// details.
        /// </summary>
        private Tuple<List<TransferViewModelItem>, List<FocusPlusElectronicMedium>> LoadData()
        {
            var transferDatas = jobManager.GetTransfersForElmDevice(Entity.Id);

            var translationManager = new ChangeTranslationManager(changeHandlerManager);
            var jobItems = transferDatas.Select(t => new TransferViewModelItem(t, jobManager, translationManager, logger)).ToList();

            var elm = elmManager.GetElmWithDetails(Id);
            // ToDictionary throws on duplicate media ids.
            var media = mediaManager.GetAllFocusPlusMediaWithFullDetailAccessProfilesForCurrentLockingPlan().ToDictionary(m => m.Id);
            // A denied medium whose id is missing from the current locking plan's media makes the
            // lookup throw KeyNotFoundException.
            var killMedia = elm.DeniedMedia.Select(m => media[m.Id]).ToList();

            return new Tuple<List<TransferViewModelItem>, List<FocusPlusElectronicMedium>>(jobItems, killMedia);
        }


        /// <summary>
        /// The flag is set and both notices are raised inside BeginInvoke on the dispatcher
        /// service, so bindings see them through that dispatcher. Status and StatusType are both
        /// raised because both derive from ElmStatusId.
        /// </summary>
        private void HandleElmSynchronizingMessage(ElmSynchronizingMessage message)
        {
            if (message.ElmId != Id) return;

            UiServices.DispatcherService.BeginInvoke(() =>
            {
                isSynchronizing = message.IsSynchronizing;
                RaisePropertyChanged(() => Status);
                RaisePropertyChanged(() => StatusType);
            });
        }
    }
}
