namespace ObroRio.EasyAccess.Common.Core.Firmware
{
    /// <summary>
    /// Chip technology of the media, as the firmware rules tell them apart.
    /// </summary>
    public enum MediaPhilosophy
    {
        Html = 1,
        Mifare = 2,
        Desfire = 3,
        SmartCard = 4,
        EasyClix = 5,
        EasySigns = 6
    }
}
