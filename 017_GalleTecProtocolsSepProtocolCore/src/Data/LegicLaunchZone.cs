namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    /// <summary>
    /// Values are zone start positions, not running indexes.
    /// </summary>
    public enum LegicLaunchZone
    {
        ZoneA = 0,
        ZoneB = 574,
        ZoneC = 830
    }
}
