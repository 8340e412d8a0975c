/*
 * Formats the low 48 bits of a ulong address as six colon-separated two-digit uppercase hex bytes.
 */
namespace GalleTec.Peripheries.Connector.Abstractions;

public static class Extensions
{
    public static string ToMacAddressString(this ulong address)
    {
        // The top 16 bits are dropped, so 0x0011223344AA gives 00:11:22:33:44:AA.
        return $"{((address >> 40) & 0xFF):X2}:{((address >> 32) & 0xFF):X2}:{((address >> 24) & 0xFF):X2}:{((address >> 16) & 0xFF):X2}:{((address >> 8) & 0xFF):X2}:{((address >> 0) & 0xFF):X2}";
    }
}
