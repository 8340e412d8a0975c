namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    /// <summary>
    /// Further detail sent alongside a CommandError; values from 0x09 to 0x0F concern dual mode.
    /// </summary>
    public enum CommandErrorSubCode
    {
        GeneralError = 0x00,
        RtcStatusNok = 0x01, // RTC time status not ok
        LegicError = 0x02, // LEGIC error
        AsynchError = 0x03, // Asynchronous LEGIC error
        StorageError = 0x04, // Wrong key storage
        CrcMismatch = 0x05,
        Timeout = 0x06,
        NotFound = 0x07, // is OK for CMD_REC_LIST and CMD_SM_LIST
        LegicLaunch = 0x08, // LEGIC launch record information
        ConnectionRejected = 0x09, // Dual mode: Connection rejected
        MultipleComponents = 0x0A, // Dual mode: Multiple components
        NoSpaceLeft = 0x0B, // Dual mode: Not enough space for records/SM on key
        MediumDataError = 0x0C, // Dual mode: Medium data error
        WrongTypeCode = 0x0D, // Dual mode: Medium type code not accepted
        WrongSegment = 0x0E, // Dual mode: Segment not accepted by reader
        WrongTxp = 0x0F, // Dual mode: Vision segment type not accepted
        // Sub-codes of ObjectNotFound that the medium search tells apart (values assigned here, no source gives them)
        NoSigningKeyFound = 0x10, // the medium holds no OSS stamp yet
        EmptyRfidData = 0x11, // no medium in the field
        TransponderTimeout = 0x12, // the medium did not answer in time
    }
}
