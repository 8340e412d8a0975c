/*
 * Defines a depot that groups media, with a required name and an optional description, each at
 * most 64 characters.
 */
using ObroRio.EasyAccess.Data.Model.Localization;
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Localization.Model.MediaDepot;

namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class MediaDepot : EntityBase
	{
		/// <summary>
		/// Validation messages take the property's display name from the PropertyNames resources.
		/// </summary>
		[LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
		[LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
		public string Name { get; set; }

		[LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
		public string Description { get; set; }

		public ICollection<Medium> MediaWithDepot { get; set; }
	}
}
