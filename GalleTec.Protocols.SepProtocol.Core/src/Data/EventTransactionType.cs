/*
 * Five event transaction kinds numbered 0 to 4 in declaration order.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum EventTransactionType
	{
		TransactionFromMedium,
		BatteryWarning,
		AlarmMessage,
		SpecialMedium,
		ComponentStatus
	}
}
