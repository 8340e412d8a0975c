/*
 * Two write outcomes: DenyAccess is 0 and so the default, PermitAccess is 1.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum MediumWriteEvent
	{
		DenyAccess,
		PermitAccess
	}
}
