/*
 * Selects the update target, either firmware (0) or LEGIC OS (1).
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public enum UpdateTarget
    {
        Firmware = 0,
        LegicOs = 1
    }
}
