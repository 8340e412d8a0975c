namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    /// <summary>
    /// Some codes share a value: 0x02, 0x3D and 0x90 each have two names, so converting a received
    /// byte gives one of them and a switch cannot tell those pairs apart.
    /// </summary>
    public enum CommandError
    {
        CmdNotImplemented = 0x00, // the command has not been implemented
        CmdLengthNok = 0x01, // the command length does not match the specification
        McNotInRange = 0x02, // the medium code is not in the valid range'
        /// <summary>
        /// Same value as McNotInRange.
        /// </summary>
        TgNotInRange = 0x02, // the tag code is not in the valid range
        TalNrOfTransactionsNok = 0x03, // reading of nTry telegrams at once has not been allowed
        TalCmdNotExpected = 0x04, // since CMD_GetCardInfo the only expected command is CMD_TA_LEGIC
        TalNotConfigured = 0x05, // configuration not done (via menu or config command)
        ModelNotPossible = 0x06, // model combination not possible
        TalSupNotInRange = 0x07, // bit length of the superimposition model out of bounds
        CmdNotSupported = 0x08, // communication command in angel not supported
        ScNotInRange = 0x1F, // the facility code is not in the valid range
        McSizeNok = 0x20, // Medium code is not with required 16 digits
        RtcStatusNok = 0x21, // RTC time not available
        TalReadModeNok = 0x22, // read mode selection is not relevant for this portion
        HolidayRangeNok = 0x25, // Holiday range not correct
        SoWiDateNotInRange = 0x26, // Wrong date in summer/winter time sequence
        ErrSepNoKey = 0x30, // NAK5 Key has been wrongly plugged
        ErrSepKeyHwError = 0x31, // NAK5 key hardware was fault
        ErrSepWrongKeyHw = 0x32, // a NAK5 key has been plugged that does not belong to this SMH5
        ErrSepKeyFixdataCksNok = 0x33, // NAK5 does not have a compatible checksum
        ZzSelectOutOfRange = 0x34, // Table/Time/Location selection not in the valid range
        ErrSepKeyCksNok = 0x35, // NAK5 flash data are broken (data degradation, partial programming)
        LockCksNok = 0x36, // lock does not have a compatible checksum
        ErrSepInvalidMediaError = 0x37, // invalid medium (erroneous medium type code or serial number)
        ErrSepMultipleMediaError = 0x38, // several LEGIC media in reception field
        ErrSepMultipleComponentError = 0x39, // SEP is connected
        ErrSepKeyProtectedError = 0x3A, // the NAK5 key is protected by a password
        ErrSepKeyTcNotValid = 0x3B, // the SMH5 key contains wrong LEGIC transponder type codes in cell G
        ErrSepNoVisionSegFound = 0x3C, // adequate Vision Segment (TxP or AV4) does not exist
        ErrSepMimNotSelected = 0x3D, // MIFARE MIM not selected
        /// <summary>
        /// Same value as ErrSepMimNotSelected.
        /// </summary>
        ErrSepSegmentNotSelected = 0x3D, // segment not selected
        CmdExecFailed = 0x3E, // Command execution failed
        ObjectNotFound = 0x3F, // the peripheral found no medium or key to work on; the sub-code tells which (value assigned here, no source gives it)
        DataOutOfRange = 0x44, // the data value is not in the valid range
        KeyStatusResetWriteOk = 0x45, // writing SMH5 key data was possible but the SMH5 key is now in CleanState and will not be used in lock
        ZylFcSystemCodeNok = 0x4A, // The cylinders are all of the same system code but the cylinders do not accept the key
        ZylScNok = 0x4B, // The cylinders and the key belong to the same access system but not in the same GA code hierarchy
        ZylModelNok = 0x4C, // the data structure of the LEGIC transponder cannot be seen by the reading unit
        ZylCompareNok = 0x4D, // comparison between key and cylinder has been negative
        KeyModeNok = 0x4E, // mode not supported
        KeyParameterNotInRange = 0x4F, // parameter value not within the valid range
        ParameterNotValid = 0x61, // This parameter is not valid

        ErrSepCommIfLockNotConnected = 0x90, // NAK5 key does not see the lock
        /// <summary>
        /// Same value as ErrSepCommIfLockNotConnected.
        /// </summary>
        ErrSepNoComponent = 0x90, // No key is present

        ErrSepDifferentFacilityCode = 0xC0, // NAK5 key and lock have different facility codes AC

        // Set by this library when no device error code is at hand; above the byte range, so no
        // received code equals them.
        NoError = 0x100, // the error reply held no error code
        GeneralError = 0x101, // an unexpected reply
        ErrorInCommunication = 0x102, // a reply of another type than the one expected
        GeneralErrorHandling = 0x103, // an error raised without a device reply
    }
}
