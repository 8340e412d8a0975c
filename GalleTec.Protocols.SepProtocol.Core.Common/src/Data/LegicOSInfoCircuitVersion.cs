/*
 * Codes for the circuit byte that ReadLegicOsInfo reads into ApplicationCircuitVersion.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public enum LegicOSInfoCircuitVersion
    {
        StandardReader = 0x01,
        BatteryPoweredReader = 0x10
    }
}
