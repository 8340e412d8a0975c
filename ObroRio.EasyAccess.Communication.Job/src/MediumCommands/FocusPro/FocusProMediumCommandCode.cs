/*
 * FocusPro medium command codes. Each response class under CommandResponses.Medium checks its own
 * code as a literal first data byte, so these values and those literals must stay equal.
 */
namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
	/// <summary>Command codes for FocusPro medium
	/// </summary>
	public enum FocusProMediumCommandCode
	{
		ConnectSegment = 0x00,
		ReadBlock = 0x01,
		WriteBlock = 0x02,
		ReadFixData = 0x03,

		/// <summary>
		/// From 0x04 on, each read code is even and its write code is the next odd number.
		/// </summary>
		ReadMediumStatus = 0x04,
		WriteMediumStatus = 0x05,
		ReadCommStatus = 0x06,
		WriteCommStatus = 0x07,
		ReadSegmentStatus = 0x08,
		WriteSegmentStatus = 0x09,

		ReadStartEndDate = 0x0A,
		WriteStartEndDate = 0x0B,
		ReadMutationNumber = 0x0C,
		WriteMutationNumber = 0x0D,
		ReadValidation = 0x0E,
		WriteValidation = 0x0F,

		ReadEventStatus = 0x10,
		WriteEventStatus = 0x11,

		ReadMutationSegmentInfo = 0x12,
		WriteMutationSegmentInfo = 0x13,
		ReadLaunchSegmentInfo = 0x14,
		WriteLaunchSegmentInfo = 0x15,
	}
}
