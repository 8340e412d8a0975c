/*
 * Gives a state machine the startup medium and serial number to read, and a way to unregister the
 * medium.
 */
using ObroRio.OssAccess.Domain.Devices.Models;

namespace ObroRio.OssAccess.InterCom.InterCom;

public interface IPeripheralStateMachineContext {
    StartupMedium StartupMedium { get; }
    string?       SerialNumber { get; }
    void UnregisterMedium();
}
