namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams
{
    /// <summary>
    /// First byte of every peripheral telegram; a response carries the code of its command.
    /// ReadIdentification to SearchComponent keep the numbers of the peripherie sub-commands of the
    /// older SEP core. ErrorMessage and the three update codes have the values both SEP code
    /// enumerations give them. The rest are numbered in the order PeripheralCommandFactory listed
    /// them, then the codes first listed by PeripheralResponseFactory and PeripheralIndicationFactory.
    /// </summary>
    public enum CommandCode : byte
    {
        ReadIdentification = 0x00,
        SearchMedium = 0x01,
        DisconnectMedium = 0x02,
        SearchComponent = 0x03,
        DisconnectComponent = 0x04,
        ReadSerialNumber = 0x05,
        WriteSerialNumber = 0x06,
        ConnectSegment = 0x07,
        ReadBlock = 0x08,
        WriteBlock = 0x09,
        ReadFixData = 0x0A,
        ReadMediumStatus = 0x0B,
        WriteMediumStatus = 0x0C,
        ReadSegmentStatus = 0x0D,
        WriteSegmentStatus = 0x0E,
        ReadStartEndDate = 0x0F,
        WriteStartEndDate = 0x10,
        ReadMutationNumber = 0x11,
        WriteMutationNumber = 0x12,
        ReadValidation = 0x13,
        WriteValidation = 0x14,
        ReadEventStatus = 0x15,
        WriteEventStatus = 0x16,
        ReadMutationSegmentInfo = 0x17,
        WriteMutationSegmentInfo = 0x18,
        ReadLaunchSegmentInfo = 0x19,
        WriteLaunchSegmentInfo = 0x1A,
        ReadFatalHistory = 0x1B,
        ReadSegmentLength = 0x1C,
        ReadTimeZone = 0x1D,
        WriteTimeZone = 0x1E,
        WriteCommunicationStatus = 0x1F,
        ReadCommunicationStatus = 0x20,
        WriteTimeZoneStatus = 0x21,
        ReadTimeZoneStatus = 0x22,
        WriteLastTalPage = 0x23,
        ReadLastTalPage = 0x24,
        EnableSc = 0x25,
        DisableSc = 0x26,
        EraseScList = 0x27,
        ReadScList = 0x28,
        SelectMedium = 0x29,
        ReadVisionMutationNumber = 0x2A,
        WriteVisionMutationNumber = 0x2B,
        WriteMediumStatus2 = 0x2C,
        ReadMediumStatus2 = 0x2D,
        SearchDesStartupMedium = 0x2E,
        SearchOssStartupMedium = 0x2F,
        SearchOssComponent = 0x30,
        GetServiceFlags = 0x31,
        SetServiceFlags = 0x32,
        GetLaunchStamp = 0x33,
        DeleteLaunchStamp = 0x34,
        GetBatteryState = 0x35,
        WriteSeaSegment = 0x36,
        ReadStackUsage = 0x37,
        ReadBleRssi = 0x38,
        ReadTxpType = 0x39,
        ReadLegicInfo = 0x3A,
        ReadBleMac = 0x3B,
        ReadBootloaderInfo = 0x3C,
        GetCertificatePassword = 0x3D,

        /// <summary>
        /// Indications are sent by the peripheral without a command before them.
        /// </summary>
        IndicateLegicLaunchStart = 0x3E,
        IndicateLegicLaunchDone = 0x3F,

        UpdateSoftware = 0xEA,
        UpdateFlashErase = 0xEB,
        UpdateFrame = 0xEC,

        ErrorMessage = 0xFF
    }
}
