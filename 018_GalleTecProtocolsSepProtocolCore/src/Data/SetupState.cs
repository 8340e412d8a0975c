namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public enum SetupState : int
    {
        Neutral,
        Initialized,
        Sealed,
        Bootloader,
        Lockdown
    };
}
