/*
 * Abstract base for electronic media that adds the fields every electronic medium shares to those
 * of Medium. Most properties carry a Serializer attribute giving a field name, a number and a
 * mode. All five string identifiers are limited to 20 characters by LocalizedMaxLength. The
 * denied-components collection has no Serializer attribute.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Localization;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	/// <summary>
	/// MediumCode alone also carries SerializerEntityCode. BadgeNumber is the only nullable number,
	/// so it may be absent, while MediumCode is a plain int that defaults to 0.
	/// </summary>
	public abstract class ElectronicMediumBase : Medium, IElectronicMediumBase
	{
		/// <inheritdoc />
		[Serializer("KE_CollectBattStatus", 21, SerializerType.PassThrough)]
		public bool DoesCollectBatteryStatus { get; set; }

		/// <inheritdoc />
		[Serializer("KE_AusweisNummer", 16, SerializerType.PassThrough)]
		public int? BadgeNumber { get; set; }

		/// <inheritdoc />
		[SerializerEntityCode]
		[Serializer("KE_KeyCode", 2, SerializerType.PassThrough)]
		public int MediumCode { get; set; }

		/// <inheritdoc />
		[LocalizedMaxLength(20)]
		[Serializer("MyfareID", 34, SerializerType.PassThrough)]
		public string MyfareId { get; set; }

		/// <inheritdoc />
		[LocalizedMaxLength(20)]
		[Serializer("TransponderAWS", 35, SerializerType.PassThrough)]
		public string TransponderAws { get; set; }

		/// <inheritdoc />
		[LocalizedMaxLength(20)]
		[Serializer("ReserveID", 36, SerializerType.PassThrough)]
		public string ReserveId { get; set; }

		/// <inheritdoc />
		[LocalizedMaxLength(20)]
		[Serializer("KE_UniqueID", 23, SerializerType.PassThrough)]
		public string UniqueIdMedium { get; set; }

		/// <inheritdoc />
		[LocalizedMaxLength(20)]
		[Serializer("LegicUID2", 33, SerializerType.PassThrough)]
		public string LegicUid2 { get; set; }

		/// <summary>
		/// This information is used within the legacy export.
		/// The property must not be serialized. (Legacy Export/MedTransferCompatibleXml
		/// </summary>
		public ICollection<ElectronicComponent> ElectronicComponentsWhichMediumIsDenied { get; set; }
	}
}
