/*
 * Three master-token zones with the values 0, 574 and 830.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public enum LegicLaunchZone
    {
        MasterTokenZoneA = 0,
        MasterTokenZoneB = 574,
        MasterTokenZoneC = 830
    }
}
