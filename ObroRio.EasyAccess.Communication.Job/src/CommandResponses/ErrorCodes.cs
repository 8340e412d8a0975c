namespace ObroRio.EasyAccess.Communication.Job.CommandResponses
{
	/// <summary>Error codes
	/// </summary>
	public enum ErrorCodes
	{
		/// <summary>Command not implemented
		/// </summary>
		CmdNotImplemented = 0,

		/// <summary>Command length not ok
		/// </summary>
		CmdLengthNok = 1,

		/// <summary>Components are not in range
		/// </summary>
		McNotInRange = 2,

		/// <summary>Number of transactions not ok
		/// </summary>
		TalNrOfTransactionsNok = 3,

		/// <summary>Command not expected
		/// </summary>
		TalCmdNotExpected = 4,

		/// <summary>Not configured
		/// </summary>
		TalNotConfigured = 5,
		/// <summary>
		/// Raised when the requested model cannot be used.
		/// </summary>
		ModelNotPossible = 6,

		/// <summary>TAL? not in range
		/// </summary>
		TalSupNotInRange = 7,
		/// <summary>
		/// The command is known but not supported by the component.
		/// </summary>
		CmdNotSupported = 8,

		/// <summary>SC not in range
		/// </summary>
		ScNotInRange = 31,

		/// <summary>MC size not ok
		/// </summary>
		McSizeNok = 32,
		/// <summary>
		/// The real-time clock status is not ok.
		/// </summary>
		RtcStatusNok = 33,
		/// <summary>
		/// The read mode is not ok.
		/// </summary>
		TalReadModeNok = 34,

		/// <summary>Holiday range not ok
		/// </summary>
		HolidayRangeNok = 37,

		/// <summary>Start/end date not in range
		/// </summary>
		SoWiDateNotInRange = 38,

		/// <summary>No medium error
		/// </summary>
		NoMediumError = 48,

		/// <summary>Key hardware error
		/// </summary>
		KeyHwError = 49,

		/// <summary>Segment not found
		/// </summary>
		SegmentNotFound = 50,

		/// <summary>Key fix data cks nok
		/// </summary>
		KeyFixDataCksNok = 51,

		/// <summary>ZZ select is out of range
		/// </summary>
		ZzSelectOutOfRange = 52,

		/// <summary>Key cks nok
		/// </summary>
		KeyCksNok = 53,

		/// <summary>Lock cks nok
		/// </summary>
		LockCksNok = 54,

		/// <summary>Invalid medium error
		/// </summary>
		InvalidMediumError = 55,

		/// <summary>Multiple media error
		/// </summary>
		MultipleMediaError = 56,
		/// <summary>
		/// More than one component answered.
		/// </summary>
		MultipleComponentsError = 57,

		/// <summary>Key is protected error
		/// </summary>
		KeyProtectedError = 58,

		/// <summary>Key TC not valid
		/// </summary>
		KeyTcNotValid = 59,

		/// <summary>Error not vision SEG found
		/// </summary>
		NoVisionSegFound = 60,

		/// <summary>Segment not selected
		/// </summary>
		SegmentNotSelected = 61,

		/// <summary>Command execution failed
		/// </summary>
		CmdExecFailed = 62,

		/// <summary>Data out of range
		/// </summary>
		DataOutOfRange = 68,

		/// <summary>ZYL FC SystemCode nok
		/// </summary>
		ZylFcSystemCodeNok = 74,

		/// <summary>ZYL SC nok
		/// </summary>
		ZylScNok = 75,

		/// <summary>ZYL M offset nok
		/// </summary>
		ZylModelNok = 76,

		/// <summary>ZYL compare nok
		/// </summary>
		ZylCompareNok = 77,

		/// <summary>Parameter not valid
		/// </summary>
		ParameterNotValid = 97,

		/// <summary>No component error
		/// </summary>
		NoComponentError = 144,

		/// <summary>Lock not configured
		/// </summary>
		LockNotConfigured = 180,
		/// <summary>
		/// These two codes report a code list read or write arriving when it was not expected.
		/// </summary>
		ReadKcListCmdNotExpected = 181,
		WriteKcListCmdNotExpected = 182,
		/// <summary>
		/// These two codes report an erase or write outside the allowed range.
		/// </summary>
		EraseNotInRange = 183,
		WriteNotInRange = 184,

		/// <summary>Different facility code error (FM System Code)
		/// </summary>
		DifferentFacilityCodeError = 192,
		/// <summary>
		/// The cylinder code does not match.
		/// </summary>
		CylinderCodeNotOk = 193,

		/// <summary>Data of LOCK is not valid
		/// </summary>
		LockDataNotValid = 194,

		/// <summary>Read authorization not expected
		/// </summary>
		ReadAuthorisationNotExpected = 195,

		/// <summary>Write authorization not expected
		/// </summary>
		WriteAuthorisationNotExpected = 196,

		/// <summary>Successful execution
		/// </summary>
		ScmdNoError = 255,
	}
}
