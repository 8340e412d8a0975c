/*
 * Stores a report template's logo as full and thumbnail image bytes, with a row-version timestamp.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Reports
{
	public class ReportTemplatePhoto : IEntity<int>, IPhotoEntity
	{
		public int Id { get; set; }

		public ReportTemplate Template { get; set; }

        /// <summary>
        /// Both byte arrays map to the SQL Server image column type.
        /// </summary>
        [Column(TypeName = "image")]
        public byte[] Full { get; set; }

        [Column(TypeName = "image")]
        public byte[] Thumbnail { get; set; }

        [Timestamp]
        public byte[] Timestamp { get; set; }
	}
}
