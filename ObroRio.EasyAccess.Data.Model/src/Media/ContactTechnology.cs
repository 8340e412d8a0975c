/*
 * Fixed code-table ids for contact technologies; only None uses zero.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class ContactTechnology : LocalizationKeyCodeTable
	{
		public const int None = 0;

		public const int Dallas = 1;

		public const int Easy = 2;
	}
}
