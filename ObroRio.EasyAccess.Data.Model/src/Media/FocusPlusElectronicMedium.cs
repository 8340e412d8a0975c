/*
 * Extends standard-use electronic media with a contactless technology text of up to 64 characters,
 * an optional auto-update distance, a killed flag and a validation expiry.
 */
using System;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	/// <summary>
	/// AutoUpdateDistance combines the PassThrough and SkipIfEmpty modes with a bitwise OR, while
	/// ValidationExpiry carries no Serializer attribute at all.
	/// </summary>
	public class FocusPlusElectronicMedium : StandardUseElectronicMedium, IFocusPlusElectronicMedium
	{
		/// <inheritdoc />
		[LocalizedMaxLength(64)]
		[Serializer("RFIDChip", 41, SerializerType.PassThrough)]
		public string ContactLessTechnology { get; set; }

		/// <inheritdoc />
		[Serializer("KE_AutoUpdateDistance", 49, SerializerType.PassThrough | SerializerType.SkipIfEmpty)]
		public int? AutoUpdateDistance { get; set; }

		/// <inheritdoc />
		[Serializer("IsKilled", 53, SerializerType.SkipIfEmpty)]
		public bool IsKilled { get; set; }

		/// <inheritdoc />
		public DateTime? ValidationExpiry { get; set; }
	}
}
