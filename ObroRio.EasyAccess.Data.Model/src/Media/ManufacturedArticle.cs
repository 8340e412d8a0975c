/*
 * Describes a manufactured article by linking it to four code tables: key type, service function,
 * contact technology and multi-application. It also holds a bow colour, a chip memory size and a
 * segment size.
 */
using ObroRio.EasyAccess.Data.Model.Localization;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class ManufacturedArticle : IEntity<int>
	{
		public int Id { get; set; }

		[ForeignKey("KeyTypeId")]
		public KeyType KeyType { get; set; }

		/// <summary>
		/// Nullable, so an article may have no key type; the other three links are plain ints and
		/// therefore required.
		/// </summary>
		public int? KeyTypeId { get; set; }

		[LocalizedMaxLength(128)]
		public string BowColor { get; set; }

		[ForeignKey("ServiceFunctionId")]
		public ServiceFunction ServiceFunction { get; set; }

		public int ServiceFunctionId { get; set; }

		[ForeignKey("ContactTechnologyId")]
		public ContactTechnology ContactTechnology { get; set; }

		public int ContactTechnologyId { get; set; }

		public int ChipMemorySize { get; set; }

		public int SegmentSize { get; set; }

		[ForeignKey("MultiApplicationId")]
		public MultiApplication MultiApplication { get; set; }

		public int MultiApplicationId { get; set; }
	}
}
