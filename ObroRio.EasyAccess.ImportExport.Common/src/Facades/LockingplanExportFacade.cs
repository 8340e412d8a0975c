/*
 * Bundles the data managers used for exporting a locking plan behind one object. The constructor
 * opens one child lifetime scope from the Autofac scope it is given and resolves all fifteen
 * managers from that child, so they come from the same scope rather than from the caller's.
 * Callers then reach each manager through a read-only property, and nothing outside the
 * constructor can replace them.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;

#pragma warning disable 1591

namespace ObroRio.EasyAccess.ImportExport.Common.Facades
{
    public class LockingplanExportFacade : ILockingplanExportFacade
    {
        /// <summary>
        /// Backing fields for the first ten managers; they are readonly, so they are set only in
        /// the constructor, and the matching properties below just return them.
        /// </summary>
        private readonly ILockingplanManager lockingplanManager;
        private readonly IMediaManager mediaManager;
        private readonly IComponentsManager componentsManager;
        private readonly ICalendarManager calendarManager;
        private readonly ITransactionManager transactionManager;
        private readonly IDeviceManager deviceManager;
        private readonly IJobManager jobManager;
        private readonly IEntryPointsManager entryPointManager; 
        private readonly IAccessProfileManager accessProfileManager;
        private readonly IPeopleManager peopleManager;

        public ILockingplanManager LockingplanManager
        {
            get { return this.lockingplanManager; }
        }

        public IMediaManager MediaManager
        {
            get { return this.mediaManager; }
        }

        public IComponentsManager ComponentsManager
        {
            get { return this.componentsManager; }
        }

        public ICalendarManager CalendarManager
        {
            get { return this.calendarManager; }
        }

        public ITransactionManager TransactionManager
        {
            get { return this.transactionManager; }
        }

        public IDeviceManager DeviceManager
        {
            get { return this.deviceManager; }
        }

        public IJobManager JobManager
        {
            get { return this.jobManager; }
        }

        public IEntryPointsManager EntryPointManager
        {
            get { return this.entryPointManager; }
        }

        public IAccessProfileManager AccessProfileManager
        {
            get { return this.accessProfileManager; }
        }

        public IPeopleManager PeopleManager
        {
            get { return this.peopleManager; }
        }

        /// <summary>
        /// These five use auto-properties instead of backing fields. The private setters, and the
        /// getter-only ElmManager, are assigned only in the constructor, so they behave like the
        /// readonly fields above.
        /// </summary>
        public IVntManager VntManager { get; private set; }
        public IUiuManager UiuManager { get; private set; }
        public IFloorPlansManager FloorPlanManager { get; private set; }
        public IEntryPointMapPositionManager EntryPointPositionManager { get; private set; }
        public IElmManager ElmManager { get; }

        public LockingplanExportFacade(ILifetimeScope scope)
        {
            // Every Resolve below goes through this child scope, not through the scope passed in,
            // so services registered per lifetime scope are shared by the managers of this facade
            // but not with the caller. The child scope is kept only in this local, so the facade
            // holds no reference it could later use to end it.
            var mainScope = scope.BeginLifetimeScopeWithTracking();

            this.lockingplanManager = mainScope.Resolve<ILockingplanManager>();
            this.mediaManager = mainScope.Resolve<IMediaManager>();
            this.componentsManager = mainScope.Resolve<IComponentsManager>();
            this.calendarManager = mainScope.Resolve<ICalendarManager>();
            this.transactionManager = mainScope.Resolve<ITransactionManager>();
            this.deviceManager = mainScope.Resolve<IDeviceManager>();
            this.ElmManager = mainScope.Resolve<IElmManager>();
            this.jobManager = mainScope.Resolve<IJobManager>();
            this.entryPointManager = mainScope.Resolve<IEntryPointsManager>();
            this.accessProfileManager = mainScope.Resolve<IAccessProfileManager>();
            this.peopleManager = mainScope.Resolve<IPeopleManager>();
            this.UiuManager = mainScope.Resolve<IUiuManager>();
            this.VntManager = mainScope.Resolve<IVntManager>();
            this.FloorPlanManager = mainScope.Resolve<IFloorPlansManager>();
            this.EntryPointPositionManager = mainScope.Resolve<IEntryPointMapPositionManager>();
        }
    }
}
