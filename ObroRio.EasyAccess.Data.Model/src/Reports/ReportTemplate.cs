/*
 * A report template with an optional logo and a list of text parts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Data.Model.Reports
{
	public class ReportTemplate : EntityBase
	{
		public ReportTemplatePhoto Logo { get; set; }

		public ICollection<ReportTemplateText> Parts { get; set; }

		/// <summary>
		/// Starts Parts empty so callers can add without a null check.
		/// </summary>
		public ReportTemplate()
		{
			this.Parts = new Collection<ReportTemplateText>();
		}
	}
}
