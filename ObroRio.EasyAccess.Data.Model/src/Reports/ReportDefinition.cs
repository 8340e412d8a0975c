/*
 * Stores a report layout as XML text, keyed to a ReportTemplateName code.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Reports
{
	public class ReportDefinition : EntityBase
	{
		[ForeignKey("NameId")]
		public ReportTemplateName Name { get; set; }

		public int NameId { get; set; }

		public string LayoutXml { get; set; }
	}
}
