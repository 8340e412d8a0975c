/*
 * Assigns numeric codes to the medium sub-commands. The explicit values leave 3, 6, 7, 10, 14 and
 * 20 to 63 unused, and the last two members take 64 and 65.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium
{
	public enum MediumSubCommandResponseCode
	{
		ConnectSegment,
		ReadBlock,
		WriteBlock,
		ReadMediumStatus = 4,
		WriteEasyMediumStatus,
		ReadSegmentStatus = 8,
		WriteSegmentStatus,
		WriteStartEndDate = 11,
		ReadMutationNumber,
		WriteMutationNumber,
		WriteValidation = 15,
		ReadEventStatus,
		WriteEventStatus,
		ReadMutationSegmentInfo,
		WriteMutationSegmentInfo,
		ReadTXPType = 64,
		ReadSegmentLength
	}
}
