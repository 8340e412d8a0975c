/*
 * Vision medium command codes, all in 0x64 to 0x7f, so none overlaps the FocusPro medium codes
 * 0x00 to 0x15.
 */
namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
	/// <summary>Command codes for vision medium
	/// </summary>
	public enum VisionMediumCommandCode
	{
		WriteTimeZone = 0x64,
		WriteCommunicationStatus = 0x6c,
		WriteTimeZoneStatus = 0x6e,

		EnableComponent = 0x73,
		DisableComponent = 0x74,
		EraseComponentList = 0x75,

		SelectMedium = 0x7b,
		WriteMutationNumber = 0x7d,
		WriteMediumStatus2 = 0x7f
	}
}
