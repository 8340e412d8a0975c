/*
 * Records one result row for an initialization medium: a time, an article number and a cylinder
 * code, tied to the medium by MediumId.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class InitializationMediumResult : EntityBase
	{
		public DateTime DateTime { get; set; }

		public string ArticleNumber { get; set; }

		public int CylinderCode { get; set; }

		[ForeignKey("MediumId")]
		public InitializationMedium Medium { get; set; }

		public int MediumId { get; set; }
	}
}
