/*
 * Vision segments use 0x00 and 0x01; FocusPro segments follow from 0x02 to 0x06, one code per
 * segment kind.
 */
namespace ObroRio.EasyAccess.Communication.Job.MediumCommands
{
	/// <summary>Vision segment types
	/// </summary>
	public enum SegmentType
	{
		VisionAccessProfileSegment = 0x00,
		VisionEventSegment = 0x01,
		FocusProAccessProfileSegment = 0x02,
		FocusProEventSegment = 0x03,
		FocusProMutationSegment = 0x04,
		FocusProInterventionSegment = 0x05,
		FocusProInitializationSegment = 0x06
	}
}
