/*
 * Declares an electronic medium built directly on the shared electronic base, adding nothing.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class FreePassOffMedium : ElectronicMediumBase
	{
	}
}
