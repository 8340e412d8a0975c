/*
 * Names the kinds of LEGIC launch data record, zero meaning none valid.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public enum LegicLaunchRecordType
    {
        NoValidLaunchDataRecord = 0,
        PrimeZoneA = 1,
        AdvantZoneA = 2,
        AdvantZoneBC = 3
    }
}
