/*
 * Seven segment kinds numbered 0 to 6: two Vision kinds, then five FocusPro kinds.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum SegmentType
	{
		VisionAccess,
		VisionEvent,
		FocusProAccess,
		FocusProEvent,
		FocusProMutation,
		FocusProIntervention,
		FocusProLaunch
	}
}
