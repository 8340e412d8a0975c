/*
 * Event and transaction kinds with implicit values that count up from Empty at 0 to CrcError at
 * 12, so reordering the members changes their numbers.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data
{
    public enum EventTransactionType : int
    {
        Empty,
        BatteryLow,
        BatteryReplaced,
        LockJammed,
        SystemEvent,
        InternalError,
        FailedToUnlock,
        TamperingDetected,
        BlacklistedCredentialDetected,
        BlacklistFull,
        AccessGranted,
        AccessDenied,
        CrcError
    }
}
