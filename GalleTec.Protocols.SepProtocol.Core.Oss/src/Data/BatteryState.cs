/*
 * Battery conditions with implicit values: BatteryGood 0, BatteryReplace 1, BatteryAlmostEmpty 2.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public enum BatteryState : int
    {
        BatteryGood,
        BatteryReplace,
        BatteryAlmostEmpty
    }
}
