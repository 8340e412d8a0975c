/*
 * Lists the one-byte operation codes sent to a component; each value fits in a byte, like the byte
 * command code that every response class in this document takes in its constructor. The codes are
 * sparse and not grouped by kind, so a new member must be checked against all existing values for
 * a duplicate.
 */
namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
	/// <summary>Component command codes
	/// </summary>
	public enum ComponentCommandCodes
	{
		ReadIdentification = 0x00,
		InitCmd = 0x02,
		EraseInitPattern = 0x03,
		WriteKeyTransactionListSetup = 0x04,
		WriteKeyScListSetup = 0x06,
		WriteSoftwareConfiguration = 0x08,
		WriteLedConfig = 0x0a,
		ResetActAtConfiguration = 0x0e,
		EnableMedium = 0x10,
		DisableMedium = 0x11,
		EraseBlacklist = 0x12,
		ReadBlacklist = 0x14,
		WriteFreepassMode = 0x19,
		WriteFreepassTimeZone = 0x1b,
		FreepassOff = 0x1d,
		InsertMedium = 0x20,
		RemoveMedium = 0x21,
		EraseWhitelist = 0x22, // unknown in docs
		EnableDoorGroup = 0x28, // unknown in docs
		DisableDoorGroup = 0x29, // unknown in docs
		EraseDoorGroupList = 0x2A, // unknown in docs
		WriteTransactionListSetup = 0x33,
		EraseTransactionsList = 0x34,// unknown in docs
		WriteTimeDate = 0x41,
		WriteParameter = 0x49,
		Upgrade = 0x4b,
		EndConstructionTime = 0x4c,
		SetJobNumber = 0x4d,
		WriteEventSegmentConfiguration = 0x86,
		ResetEventTransactionPointer = 0x88,
		ResetAlarm = 0x8b,
		ReadSerialNumber = 0x8d,
		WriteSingleHoliday = 0x91,
		WriteHolidayList = 0x92,
		EraseHolidayList = 0x95,
		WriteHolidayListContinue = 0x97,
		WriteSummerTimeStatus = 0xa1,
		WriteSummerTimeRange = 0xa3,

		/// <summary>
		/// The values 0xF0, 0xF2 and 0xF3 each pick a family of extension commands (UIU, medium,
		/// SEP) rather than one component command; 0xF1 has no member.
		/// </summary>
		UiuExtensionCommands = 0xF0,
		MediumExtensionCommands = 0xF2,
		SepExtensionCommands = 0xF3,

		ErrorResponse = 0xFF
	}
}
