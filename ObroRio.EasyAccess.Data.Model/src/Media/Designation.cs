using ObroRio.EasyAccess.Data.Model.Extensions;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	/// <inheritdoc cref="IEntityWithLockingPlan{TKey}"/>
	public class Designation : IEntityWithLockingPlan<int>
	{
		/// <inheritdoc />
		public int Id { get; set; }

		/// <inheritdoc />
		public int? SeaId { get; set; }

		/// <inheritdoc />
		[Timestamp]
		public byte[] Timestamp { get; set; }

		/// <summary>
		/// Gets or sets named Name.
		/// </summary>
		[Serializer("Benutzung", 3, SerializerType.SkipIfEmpty)]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets named SequentialNumber.
		/// </summary>
		[Serializer("KM_KeyReihenfolge", 2, SerializerType.PassThrough)]
		public int SequentialNumber { get; set; }

		/// <summary>
		/// Gets or sets named Code.
		/// </summary>
		[LocalizedMaxLength(10)]
		[Serializer("KM_Bezeichnung", 1, SerializerType.PassThrough)]
		public string Code { get; set; }

		/// <summary>
		/// Gets or sets named Media.
		/// </summary>
		public ICollection<Medium> Media { get; set; }

		/// <summary>
		/// Gets or sets named Lockingplan.
		/// </summary>
		[ForeignKey("LockingplanId")]
		public ObroRio.EasyAccess.Data.Model.LockingPlans.Lockingplan Lockingplan { get; set; }

		/// <summary>
		/// Gets or sets named LockingplanId.
		/// </summary>
		public int LockingplanId { get; set; }

		/// <inheritdoc />
		[LocalizedMaxLength(128)]
		public string Description { get; set; }
	}
}
