/*
 * Maps each command and response to its one-byte code; command classes either assign the same
 * value as a literal or pass the member to the base constructor, so each pair must stay in step.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams
{
    public enum DeviceCommandResponseCode : byte
    {
        ReadIdentification = 0x00,
        Init = 0x01,
        EraseInitPattern = 0x02,
        UnlockComponent = 0x03,

        ReadSerialNumber = 0x04,
        WriteSerialNumber = 0x05,

        GetLaunchStamp = 0x06,
        DeleteLaunchStamp = 0x07,

        ReadLegicOsVersion = 0x08,
        ReadBuildInfo = 0x09,

        WriteDoorDescription = 0x0A,
        ReadDoorDescription = 0x0B,

        InitDesfire = 0x0C,

        EnableDoorGroupId = 0x10,
        DisableDoorGroupId = 0x11,
        EraseDoorGroupIdList = 0x12,
        ReadDoorGroupIdStatus = 0x13,
        ReadDoorGroupIdList = 0x14,
        ReadBootloaderInfo = 0x15,
        ReadBlacklistEntryList = 0x16,
        ReadTransactionEntryList = 0x17,
        ReadSoftdeviceFirmwareId = 0x18,

        ReadTimeDate = 0x20,
        WriteTimeDate = 0x21,
        ReadUnlockTime = 0x22,
        WriteUnlockTime = 0x23,
        ReadDaylightSavingStatus = 0x24,
        WriteDaylightSavingStatus = 0x25,

        ReadFatalHistory = 0x40,
        ReadBatteryState = 0x46,
        ServiceFunction = 0x47,
        ReadCounters = 0x48,
        ResetCounters = 0x49,
        EmergencyOpen = 0x50,
        EmergencyClose = 0x51,
        ReadStackUsage = 0x52,
        ReadBleRssi = 0x53,

        /// <summary>
        /// The update codes 0xEA to 0xEC are the ones the update command classes pass to the base
        /// constructor.
        /// </summary>
        UpdateSoftware = 0xEA,
        UpdateEraseFlash = 0xEB,
        UpdateFrames = 0xEC,

        /// <summary>
        /// 0xFF, the top byte value, names the error message and lies outside every command range
        /// above.
        /// </summary>
        ErrorMessage = 0xFF
    }
}
