/*
 * Fixed code-table ids for functional states, numbered 1 to 3.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class FunctionalStatus : LocalizationKeyCodeTable
	{
		public const int Recorded = 1;

		public const int Programmed = 2;

		public const int Replaced = 3;
	}
}
