/*
 * Door group categories fit in two bits and are numbered in reverse: Category1 is 2, Category3 is
 * 0 and Deleted is 3.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	public enum DoorGroupCategory
	{
		Category3 = 0x0,
		Category2 = 0x1,
		Category1 = 0x2,
		Deleted = 0x3
	}
}
