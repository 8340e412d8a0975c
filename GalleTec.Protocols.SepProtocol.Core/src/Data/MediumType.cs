/*
 * Seven medium kinds numbered 0 to 6 in declaration order.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum MediumType
	{
		VisionKey,
		VisionSymbioKey,
		VisionLegicMedium,
		FocusProAccessMedium,
		FocusProLaunchMedium,
		FocusProInterventionMedium,
		FocusProMutationMedium
	}
}
