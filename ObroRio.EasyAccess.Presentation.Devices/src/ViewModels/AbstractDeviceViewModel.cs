/*
 * Wraps either a device or a mutation medium behind one IDeviceItem and exposes its values, plus
 * an expandable detail section listing its transfers. SetDevice chooses the wrapper.
 * ExpandDetails, RefreshDevice and RefreshExpandedDetails all lead into LoadDetailsAsync, which
 * sets IsBusy and then runs LoadData through the dispatcher service with a success continuation, a
 * failure handler and the caller's callback. While IsBusy is set, expand and collapse requests are
 * refused. SetDevice has to be called before the pass-through properties are read, because they
 * read abstractEntity directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public class AbstractDeviceViewModel : EditableEntityViewModel<AbstractDevice>, IEntityViewModelWithDetails<AbstractDevice>, IViewModelWithDetails
    {
        #region private fields

        private readonly ICurrentUserManager userManager;
        private readonly IJobManager jobManager;
        private readonly IChangeHandlerManager changeHandlerManager;        
        private readonly IUiServicesFacade uiServices;
        private readonly IComponentsManager componentsManager;
        private readonly IMediaManager mediaManager;
        private readonly ILogger logger;

        private ObservableCollection<TransferViewModelItem> jobs;
        private bool isConnected;
        private bool isSyncing;
        private int transferedJobs;

        /// <summary>
        /// Holds a SepDeviceItem or a MutationMediumItem, and is null until SetDevice runs. A type
        /// test on this field decides whether transfers are queried per device or per medium.
        /// </summary>
        private IDeviceItem abstractEntity;
        #endregion

        #region Public Properties (some from abstractEntity)
        /// <summary>
        /// The setter is private and raises no change notification. It becomes true after every
        /// load, whether it succeeded or failed, and becomes false only on collapse.
        /// </summary>
        public bool IsExpanded { get; private set; }

        /// <summary>
        /// Returns null when the wrapped item is a medium. MediumEntity below is null when the
        /// wrapped item is a device.
        /// </summary>
        public Device DeviceEntity => (abstractEntity as SepDeviceItem)?.Device;
        public MutationMedium MediumEntity => (abstractEntity as MutationMediumItem)?.Medium;

        public DeviceDetails DetailEntity => abstractEntity.DetailEntity;

        public bool IsDevice => abstractEntity is SepDeviceItem;

        public string DeviceName => abstractEntity.DeviceName;

        public string SerialNumber => abstractEntity.SerialNumber;
        public string FirmwareVersion => abstractEntity.FirmwareVersion;

        public string MediumCode => abstractEntity.MediumCode;

        public long MemoryUsed => abstractEntity.MemoryUsed;

        public long InstalledMemory => abstractEntity.InstalledMemory;

        public int? InstalledRam => abstractEntity.InstalledRam;

        public bool IsSynchronized => abstractEntity.IsSynchronized;

        public DateTime? LastSynchronizationDate => abstractEntity.LastSynchronizationDate;

        public long? MemoryUsedByLockingPlan => abstractEntity.MemoryUsedByLockingPlan;

        /// <summary>
        /// These setters raise PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                RaisePropertyChanged(() => IsConnected);
            }
        }

        public bool IsSyncing
        {
            get { return isSyncing; }
            set
            {
                isSyncing = value;
                RaisePropertyChanged(() => IsSyncing);
            }
        }

        public ObservableCollection<TransferViewModelItem> Jobs
        {
            get { return jobs; }
            set
            {
                jobs = value;
                RaisePropertyChanged(() => Jobs);
            }
        }

        public int TransferedJobs
        {
            get { return transferedJobs; }
            set
            {
                transferedJobs = value;
                RaisePropertyChanged(() => TransferedJobs);
            }
        }
        #endregion




        /// <summary>
        /// Only userManager, jobManager and changeHandlerManager are checked for null, and the
        /// remaining services are stored as given. Entity is set to an empty AbstractDevice, while
        /// the displayed data comes from the item passed to SetDevice.
        /// </summary>
        public AbstractDeviceViewModel(IEntityManipulator<AbstractDevice, int> manipulator,
        ICurrentUserManager userManager, IJobManager jobManager,
        IChangeHandlerManager changeHandlerManager, IComponentsManager componentsManager,
        IMediaManager mediaManager, IUiServicesFacade uiServices, IUnitOfWorkService unitOfWork, ILogger logger)
        : base(manipulator, unitOfWork, uiServices)
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException(nameof(jobManager));
            }

            if (changeHandlerManager == null)
            {
                throw new ArgumentNullException(nameof(changeHandlerManager));
            }

            this.userManager = userManager;            
            this.jobManager = jobManager;
            this.changeHandlerManager = changeHandlerManager;            
            this.componentsManager = componentsManager;
            this.mediaManager = mediaManager;
            this.uiServices = uiServices;
            this.logger = logger;
            
            base.Entity = new AbstractDevice();

        }

        /// <summary>
        /// Swapping the wrapped item does not reload anything, so Jobs and TransferedJobs keep
        /// their old values until the next load.
        /// </summary>
        public void SetDevice(MutationMedium mutationMedium)
        {
            abstractEntity = new MutationMediumItem(mutationMedium);
        }

        public void SetDevice(Device seaDevice)
        {
            // The device wrapper also receives userManager, which the medium wrapper does not get.
            abstractEntity = new SepDeviceItem(seaDevice, userManager);
        }

        /// <summary>
        /// Reloads without checking IsBusy or IsExpanded, so a refresh always leaves the details
        /// marked expanded.
        /// </summary>
        public void RefreshDevice(Action doneCallback = null)
        {
            LoadDetailsAsync(doneCallback);
        }

        public void RefreshExpandedDetails(Action doneCallback)
        {
            // A collapsed row is not loaded; the callback is passed to RefuseExpandAction with no
            // grid event args.
            if (!IsExpanded)
            {
                ExpandHelper.RefuseExpandAction((RowAllowEventArgs)null, doneCallback);
                return;
            }
            IsBusy = true;
            LoadDetailsAsync(doneCallback);
        }

        public void CollapseDetails(RowAllowEventArgs args)
        {
            // Collapse is blocked during a load. Otherwise the pending continuation would refill
            // Jobs and set IsExpanded back to true after the row had been closed.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, null);
                return;
            }

            // Jobs is cleared so that the next expand shows freshly loaded transfers instead of
            // stale ones.
            Jobs = null;
            IsExpanded = false;
            args.Allow = true;
            args.Handled = true;
        }

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            // The args are optional so that expansion can also be triggered from code, without a
            // grid row event.
            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// Runs a second transfer query that is separate from LoadData, and counts the result by
        /// enumerating it. Any item that is not a SepDeviceItem is queried as a mutation medium.
        /// </summary>
        internal int GetTransferedJobsCount()
        {
            if (abstractEntity is SepDeviceItem)
            {
                return jobManager.GetTransfersForDevice(abstractEntity.Id).Count();
            }

            return jobManager.GetTransfersForMutationMedium(abstractEntity.Id).Count();
        }

        private void LoadDetailsAsync(Action doneCallback = null)
        {
            IsBusy = true;
            
            uiServices.DispatcherService.RunAsyncAndContinue
                (LoadData,
                    data =>
                    {
                        // Replaces the collection rather than mutating it, and the Jobs setter
                        // raises the notification for the new instance.
                        Jobs = new ObservableCollection<TransferViewModelItem>(data);
                        TransferedJobs = GetTransferedJobsCount();
                        IsExpanded = true;
                        IsBusy = false;
                    },
                    OnLoadDetailFailed, doneCallback);
        }

        /// <summary>
        /// Even on failure the row is marked expanded and IsBusy is cleared, so later expand or
        /// collapse requests are accepted. The error goes out as an info bar message through the
        /// messenger, and Jobs is left unchanged.
        /// </summary>
        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            IsExpanded = true;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(DevicesStrings.DeviceDetailsLoadFailedInfoBarMessage));
        }

        private ICollection<TransferViewModelItem> LoadData()
        {
            if (abstractEntity != null)
            {
                IEnumerable<ObroRio.EasyAccess.Data.ReadStore.Jobs.Transfer> jobs;

                if (abstractEntity is SepDeviceItem)
                {
                    jobs = jobManager.GetTransfersForDevice(abstractEntity.Id);                    
                }
                else
                {
                    jobs = jobManager.GetTransfersForMutationMedium(abstractEntity.Id);
                }

                // A single translation manager is created for each load and shared by every
                // TransferViewModelItem built from it.
                var translationManager = new ChangeTranslationManager(changeHandlerManager);

                // ToList makes the query and the item construction run inside LoadData, not later
                // during binding. For example, three transfers produce a list of three items, all
                // with job numbers shown.
                return jobs.Select(t => new TransferViewModelItem(t, jobManager, translationManager,
                        logger, hideJobNumber: false))
                    .ToList();
            }

            // With no item set, an empty list is returned, so Jobs becomes an empty collection.
            return new List<TransferViewModelItem>();
        }
    }
}
