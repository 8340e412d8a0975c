/*
 * Abstract base for standard-use electronic media. To the shared electronic fields it adds
 * validation, event and transaction flags, start and end dates, a mutation number, access profiles
 * and a required capacity record. The dates are ActivableDate complex values created in the
 * constructor. Most flags carry Serializer attributes, and DoesReadCylinder alone uses the
 * BoolAsInteger mode.
 */
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Extensions;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	public abstract class StandardUseElectronicMedium : ElectronicMediumBase, IStandardUseElectronicMedium
	{
		/// <summary>
		/// Creates both dates so that a newly built medium has non-null StartDate and EndDate. Each
		/// one starts with Date and IsActive null, because ActivableDate sets nothing itself.
		/// </summary>
		protected StandardUseElectronicMedium()
		{
			StartDate = new ActivableDate();
			EndDate = new ActivableDate();
		}

		/// <inheritdoc />
		public bool ValidationActive { get; set; }

		/// <inheritdoc />
		[Serializer("KE_CollectEvents", 20, SerializerType.PassThrough)]
		public bool DoesCollectEvents { get; set; }

		/// <inheritdoc />
		[Serializer("ZylinderLeser", 29, SerializerType.BoolAsInteger)]
		public bool DoesReadCylinder { get; set; }

		/// <inheritdoc />
		[Serializer("KE_BerStatus", 6, SerializerType.PassThrough)]
		public bool HasCommunicationFunction { get; set; }

		/// <inheritdoc />
		[Serializer("KE_TAL", 7, SerializerType.PassThrough)]
		public bool HasTransaction { get; set; }

		/// <inheritdoc />
		public ActivableDate StartDate { get; set; }

		/// <inheritdoc />
		public ActivableDate EndDate { get; set; }

		/// <inheritdoc />
		[Serializer("KE_MutationNr", 18, SerializerType.PassThrough)]
		public int MutationNumber { get; set; }

		/// <inheritdoc />
		[Serializer("IgnoreMutationNumber", 51, SerializerType.SkipIfEmpty)]
		public bool IgnoreMutationNumber { get; set; }

		/// <inheritdoc />
		// must not be serialized
		public ICollection<AccessProfile> AccessProfiles { get; set; }

		[ForeignKey("MediumCapacityId")]
		public MediumCapacity MediumCapacity { get; set; }

		/// <summary>
		/// A plain int, so every such medium must reference a MediumCapacity row.
		/// </summary>
		public int MediumCapacityId { get; set; }

		[Serializer("CorruptedData", 50, SerializerType.SkipIfEmpty)]
		public bool CorruptedData { get; set; }
	}
}
