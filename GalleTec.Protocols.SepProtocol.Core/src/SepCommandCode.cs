/*
 * Gives each command byte a second name by taking its value from DeviceCommandResponseCode, so
 * casting between the two enumerations or to byte lands on the same command without a lookup
 * table. Changing a value in DeviceCommandResponseCode changes the byte meant here as well. Some
 * names differ from their source members, such as ReadTalNext from ReadTalContinue and
 * ServiceFunction from ServiceFuction, so keep both spellings in mind when matching them.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams
{
	/// <summary>
	/// Command bytes under the names the command classes use; each is the wire value of the
	/// DeviceCommandResponseCode of the same command.
	/// </summary>
	public enum SepCommandCode : byte
	{
		WriteKeyTalSetup = DeviceCommandResponseCode.WriteKeyTalSetup,
		WriteKeyScListSetup = DeviceCommandResponseCode.WriteKeyScListSetup,
		WriteSoftwareConfiguration = DeviceCommandResponseCode.WriteSoftwareConfiguration,
		ReadSoftwareConfiguration = DeviceCommandResponseCode.ReadSoftwareConfiguration,
		WriteOperationLedMode = DeviceCommandResponseCode.WriteOperationLEDMode,
		ReadOperationLedMode = DeviceCommandResponseCode.ReadOperationLEDMode,
		ReadPrivacyMode = DeviceCommandResponseCode.ReadPrivacyMode,
		ReadMediumCodeStatus = DeviceCommandResponseCode.ReadMediumCodeStatus,
		WriteFreePassMode = DeviceCommandResponseCode.WriteFreePassMode,
		WriteFreePassZZVision = DeviceCommandResponseCode.WriteFreepassZZ,
		RemoveMediumCode = DeviceCommandResponseCode.RemoveMediumCode,
		ReadTal = DeviceCommandResponseCode.ReadTal,
		ReadTalNext = DeviceCommandResponseCode.ReadTalContinue,
		ReadTalSetup = DeviceCommandResponseCode.ReadTalSetup,
		WriteTalSetup = DeviceCommandResponseCode.WriteTalSetup,
		WriteSpecialTa = DeviceCommandResponseCode.WriteSpecialTA,
		ReadTaCount = DeviceCommandResponseCode.ReadTACount,
		WriteDateTime = DeviceCommandResponseCode.WriteDateTime,
		ReadParameter = DeviceCommandResponseCode.ReadParameter,
		WriteParameter = DeviceCommandResponseCode.WriteParameter,
		WriteJobNumber = DeviceCommandResponseCode.WriteJobNumber,
		WriteEventSegmentConfiguration = DeviceCommandResponseCode.WriteEventSegmentConfiguration,
		ServiceFunction = DeviceCommandResponseCode.ServiceFuction,
		ReadSerialNumber = DeviceCommandResponseCode.ReadSerialNumber,
		WriteSerialNumber = DeviceCommandResponseCode.WriteSerialNumber,
		ReadStackUsage = DeviceCommandResponseCode.ReadStackUsage,
		ReadSoftdeviceFirmware = DeviceCommandResponseCode.ReadSoftdeviceFirmwareId,
		WriteSingleHoliday = DeviceCommandResponseCode.WriteSingleHoliday,
		WriteHolidayRange = DeviceCommandResponseCode.WriteHolidayRange,
		/// <summary>
		/// Shares the value of WriteHolidayRange, so both names are the same byte: a switch cannot
		/// list both as cases, and ToString or Enum.GetName on that value gives only one of the
		/// names.
		/// </summary>
		WriteHolidayFocusProRange = DeviceCommandResponseCode.WriteHolidayRange,
		/// <summary>
		/// Takes the value of WriteHolidayListContinue, the same code WriteHolidayRange pairs with,
		/// not a code of its own.
		/// </summary>
		WriteHolidayFocusProListContinue = DeviceCommandResponseCode.WriteHolidayListContinue,
		ReadSummerWtStatus = DeviceCommandResponseCode.ReadSummerWinterTimeStatus,
		WriteSummerWtStatus = DeviceCommandResponseCode.WriteSummerWinterTimeStatus,
		ReadSummerWtDate = DeviceCommandResponseCode.ReadSummerWinterTimeDate,
		Peripherie = DeviceCommandResponseCode.PeripherieExtensionCommand
	}
}
