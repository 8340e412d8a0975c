/*
 * One text part of a report, selected by template name, text type, text version and language
 * option, holding its string value.
 */
using ObroRio.EasyAccess.Data.Model.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Reports
{
	public class ReportTemplateText : EntityBase
	{
		/// <summary>
		/// Despite its name, Template links to the ReportTemplateName code table.
		/// </summary>
		[ForeignKey("TemplateId")]
		public ReportTemplateName Template { get; set; }

		public int TemplateId { get; set; }

		public int TextType { get; set; }

		[ForeignKey("TextVersionId")]
		public ReportTemplateTextVersion TextVersion { get; set; }

		public int TextVersionId { get; set; }

		[ForeignKey("LanguageOptionId")]
		public LanguageOption LanguageOption { get; set; }

		public int LanguageOptionId { get; set; }

		public string Value { get; set; }
	}
}
