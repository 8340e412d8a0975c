/*
 * UIU command codes. Each Continue code is its read code plus one (0x12/0x13, 0x15/0x16,
 * 0x1b/0x1c), and a write code follows that pair.
 */
namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
	/// <summary>Uiu command codes
	/// </summary>
	public enum UiuCommandCodes
	{
		ReadIndentification = 0x00,
		EnableCommands = 0x01,
		ReadLockInterfaceConfiguration = 0x05,
		WriteLockInterfaceConfiguration = 0x06,

		ReadLockData = 0x10,
		WriteLockData = 0x11,

		ReadMediaList = 0x12,
		ReadMediaListContinue = 0x13,
		WriteMediaList = 0x14,

		ReadTransactions = 0x15,
		ReadTransactionsContinue = 0x16,
		DeleteTransactions = 0x17,
		ReadInterfaceStatus = 0x18,
		InitLock = 0x19,

		ReadAuthorizationList = 0x1b,
		ReadAuthorizationListContinue = 0x1c,
		WriteAuthorizationList = 0x1d,

		/// <summary>
		/// Extended lock data codes sit at 0x20 and 0x21, apart from the basic lock data pair 0x10
		/// and 0x11.
		/// </summary>
		ReadExtendedLockData = 0x20,
		WriteExtendedLockData = 0x21
	}
}
