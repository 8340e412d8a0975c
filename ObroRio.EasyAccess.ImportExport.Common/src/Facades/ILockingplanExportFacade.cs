/*
 * Declares read-only access to one manager service per kind of plan data, such as locking plans,
 * media, components, calendars, transactions, devices, jobs, people and floor plans. Export code
 * can reach every manager through one object instead of many separate dependencies.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Facades
{
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.SeaNet;
    using ObroRio.EasyAccess.Common.Services.Transactions;

    /// <summary>
    /// Wrapps services provider to wrapper-services managing DataLayer Entities.
    /// </summary>
    public interface ILockingplanExportFacade
    {
        ILockingplanManager LockingplanManager { get; }

        IMediaManager MediaManager { get; }

        IComponentsManager ComponentsManager { get; }

        ICalendarManager CalendarManager { get; }

        ITransactionManager TransactionManager { get; }

        IDeviceManager DeviceManager { get; }

        IJobManager JobManager { get; }

        IEntryPointsManager EntryPointManager { get; }

        IAccessProfileManager AccessProfileManager { get; }

        IPeopleManager PeopleManager { get; }

        IVntManager VntManager { get; }

        IUiuManager UiuManager { get; }

        IFloorPlansManager FloorPlanManager { get; }

        IEntryPointMapPositionManager EntryPointPositionManager { get; }

        IElmManager ElmManager { get; }
    }
}
