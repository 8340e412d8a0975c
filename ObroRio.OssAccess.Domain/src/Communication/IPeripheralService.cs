/*
 * Declares reading the peripheral with a cached flag that defaults to true, an update check, and a
 * stamp test.
 */
namespace ObroRio.OssAccess.Domain.Communication;

using GalleTec.Peripheries.Connector.Abstractions;
using ObroRio.OssAccess.Domain.Devices.Models;

public interface IPeripheralService
{
    Task<Peripheral> GetPeripheral(bool cached = true);

    Task<bool> CheckForUpdate();

    bool HasStamp(string stamp);
}
