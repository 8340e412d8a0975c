/*
 * Fixed code-table ids for print behaviour: never, ask first, or immediately.
 */
namespace ObroRio.EasyAccess.Data.Model.Reports
{
	public class PrintOperation : LocalizationKeyCodeTable
	{
		public const int NeverPrint = 1;

		public const int AskBeforePrint = 2;

		public const int PrintImmediately = 3;
	}
}
