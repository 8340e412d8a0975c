/*
 * Fixed code-table ids for key types, from Standard at 1 to None at 6.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class KeyType : LocalizationKeyCodeTable
	{
		public const int Standard = 1;

		public const int Comfort = 2;

		public const int Focus = 3;

		public const int FreePass = 4;

		public const int FocusPro = 5;

		public const int None = 6;
	}
}
