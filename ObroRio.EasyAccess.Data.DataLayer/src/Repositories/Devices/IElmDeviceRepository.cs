/*
 * Adds an All query of ElmDevice entities to the locking plan repository members.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    public interface IElmDeviceRepository : IRepositoryForLockingplan<ElmDevice, int>
    {
        IQueryable<ElmDevice> All { get; }
    }
}
