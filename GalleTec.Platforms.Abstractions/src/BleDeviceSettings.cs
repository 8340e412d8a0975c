/*
 * Settings object with one mutable property, an unsigned 64-bit Address.
 */
namespace GalleTec.Platforms.Abstractions;

public class BleDeviceSettings
{
    public ulong Address { get; set; }
}
