/*
 * Defines the status codes used for transactions: vision results, medium transactions, special
 * medium events, component status, battery warnings and alarms. VisionResultType and
 * TransactionFromMedium give the same names to codes 0 to 4 and 6 to 11. They differ at 5 and at
 * 12 to 15, and only VisionResultType adds 21 to 24.
 */
namespace ObroRio.EasyAccess.Data.Model.Transactions
{
    public enum VisionResultType
    {
        KeyOk = 0,
        KeyHwNok = 1,
        KeyDataNok = 2,
        KeyCryptoNok = 3,
        KeyFcNok = 4,
        KeyKcRangeNok = 5,
        KeyKcRegistrationNok = 6,
        LockZulNok = 7,
        KeyRtcStatusNok = 8,
        KeyStartEndDateNok = 9,
        KeyTimeZoneNok = 10,
        KeyTransactionNok = 11,
        NoUiuRsp = 12,
        WrongTc = 13,
        KeyScListParityErr = 14,
        /// <summary>
        /// Values 15 to 20 are not used, and the free-pass and button codes start at 21.
        /// </summary>
        FreePassStart = 21,
        FreePassEnd = 22,
        OpenByButton = 23,
        CloseByButton = 24
    }
    public enum TransactionFromMedium
    {
        KeyOk = 0,
        KeyHwNok = 1,
        KeyDataNok = 2,
        KeyCryptoNok = 3,
        KeyFcNok = 4,
        /// <summary>
        /// The Reserved members take the places of codes 5, 12 and 13, so every other member keeps
        /// its number.
        /// </summary>
        Reserved1 = 5,
        KeyKcRegistrationNok = 6,
        LockZulNok = 7,
        KeyRtcStatusNok = 8,
        KeyStartEndDateNok = 9,
        KeyTimeZoneNok = 10,
        KeyTransactionNok = 11,
        Reserved2 = 12,
        Reserved3 = 13,
        KeyProfileParityErr = 14,
        KeyInterventOver = 15
    }
    /// <summary>
    /// Starts at 1 and names no 0, so default(SpecialMedium) matches no member; the same holds for
    /// StatusOfComponent and AlarmMessage.
    /// </summary>
    public enum SpecialMedium
    {
        LaunchDone = 1,
        Reserved1 = 2,
        InterventionDone = 3,
        Reserved2 = 4,
        MutationOk = 5,
        MutationNone = 6,
        MutationCommandLost = 7,
        MutationResponseError = 8,
        MutationError = 9
    }
    public enum StatusOfComponent
    {
        OsUpdateViaSep = 1,
        FwUpdateViaSep = 2,
        FreePassStart = 3,
        FreePassEnd = 4,
        FreePassStop = 5,
        BatteryChangeViaSep = 6,
        DisassemblyViaSep = 7,
        ServiceDoorOpen = 8,
        // 9 and 10 are reserved
        SepConnect = 11,
        BatSaveMode = 12
    }
    public enum BatteryWarning
    {
        /// <summary>
        /// Ok is 0, so default(BatteryWarning) is Ok.
        /// </summary>
        Ok = 0,
        Low = 1,
        Empty = 2,
        PowerSupplyPowered = 3,
        EmergencyBatteryPowered = 4,
        EndOfLife = 5,
        Warning = 6
    }
    public enum AlarmMessage
    {
        Sabotage = 1,
        SabotageReset= 2,
        Door = 3,
        Handle = 4,
    }
}
