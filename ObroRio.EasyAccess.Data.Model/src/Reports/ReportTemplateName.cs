/*
 * Fixed code-table ids naming the two report templates.
 */
namespace ObroRio.EasyAccess.Data.Model.Reports
{
	public class ReportTemplateName : LocalizationKeyCodeTable
	{
		public const int SchlusselQuitung = 1;

		public const int MediumRucknahme = 2;
	}
}
