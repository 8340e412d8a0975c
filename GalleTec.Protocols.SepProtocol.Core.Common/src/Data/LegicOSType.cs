namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    /// <summary>
    /// Same value space as the OS type byte read in CommandReaderWriterExtensions.
    /// </summary>
    public enum LegicOSType
    {
        // The type shown for a component whose LEGIC OS can't be read (OssAccess 067); it lies
        // outside the byte's values, so none read from a device counts as defined through it.
        Unknown = -1,
        LegicOS4000ForSM4200 = 0x01,
        LegicOS4000ForSM4500 = 0x02,
        LegicOS50ForSM6x = 0x04
    }
}
