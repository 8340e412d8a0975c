/*
 * Fixed code-table ids for medium shapes: key, clip and card.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class MediumType : LocalizationKeyCodeTable
	{
		public const int Key = 1;

		public const int Clip = 2;

		public const int Card = 3;
	}
}
