namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public enum SetupState : int
    {
        Neutral,
        Initialized,
        Sealed,
        Bootloader,
        Lockdown,
        // The states the service functions (076) look for.
        Closed,
        Undefined,
        Restart,
        OpenProcess,
        // The states the component views and workflows (OssAccess 067) and the component
        // synchronisation (079) look for: a neutral component is the one that is not initialised.
        Normal,
        Decommissioned,
        SwitchOff,
        RepairSwup,
        RepairFirmwareUpdate,
        Ignored,
        Unknown,
        Offline,
        Uninitialized = Neutral
    };
}
