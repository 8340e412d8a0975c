/*
 * Two segment status kinds: SegmentValid is 0 and MediumJobLoading is 1.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum SegmentStatusType
	{
		SegmentValid,
		MediumJobLoading
	}
}
