/*
 * Loads devices with their details, either all of them as a query or one by id.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    public interface IDeviceRepository : IRepository<Device, int>
    {
        IQueryable<Device> GetAllDevicesWithDetails();
        Device GetDeviceWithDetails(int id);
    }
}
