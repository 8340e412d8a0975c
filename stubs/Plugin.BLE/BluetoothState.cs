// Stand-in for Plugin.BLE, which no registry here serves: only the state enum the project names.
namespace Plugin.BLE.Abstractions.Contracts
{
    public enum BluetoothState
    {
        Unknown,
        Unavailable,
        Unauthorized,
        TurningOn,
        On,
        TurningOff,
        Off
    }
}
