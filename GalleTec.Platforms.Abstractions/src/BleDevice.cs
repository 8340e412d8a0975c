/*
 * Immutable value record identifying a BLE device by numeric address, name and random-address
 * flag.
 */
using Plugin.BLE.Abstractions.Contracts;

namespace GalleTec.Platforms.Abstractions
{
    public record BleDevice(ulong Address, string Name, bool isRandomAddress = false);
}
