/*
 * Fixed code-table ids for text versions, TypeA to TypeD as 1 to 4.
 */
namespace ObroRio.EasyAccess.Data.Model.Reports
{
	public class ReportTemplateTextVersion : LocalizationKeyCodeTable
	{
		public const int TypeA = 1;

		public const int TypeB = 2;

		public const int TypeC = 3;
		
		public const int TypeD = 4;		
	}
}
