/*
 * Fixed code-table ids for multi-application kinds, 1 to 7; None is 5, not 0.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class MultiApplication : LocalizationKeyCodeTable
	{
		public const int Leer = 1;

		public const int Symbio = 2;

		public const int Transponder = 3;

		public const int SymbioLight = 4;

		public const int None = 5;

		public const int Empty = 6;

		public const int Easy = 7;
	}
}
