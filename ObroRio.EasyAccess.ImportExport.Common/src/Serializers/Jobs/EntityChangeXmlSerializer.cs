/*
 * Converts EntityChange objects to and from XML elements named EntityChange, and exposes
 * EntityChanges as the collection element name for callers that wrap many of them. Whole-entity
 * reading and writing hand off to generic serialization extensions. The four id getters read
 * single children straight from a raw element, without building the entity.
 */
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs
{
	public class EntityChangeXmlSerializer : EntityXmlSerializer, IEntityChangeXmlSerializer, IMainEntityXmlSerializer<EntityChange>, IEntityXmlSerializer
	{
		private static readonly XName XCollectionElementName = XName.Get("EntityChanges", "http://www.sea.ch/EasyAccess");

		private static readonly XName XElementName = XName.Get("EntityChange", "http://www.sea.ch/EasyAccess");

		private static readonly XName XComponentId = XName.Get("ComponentId", "http://www.sea.ch/EasyAccess");

		private static readonly XName XMediumId = XName.Get("MediumId", "http://www.sea.ch/EasyAccess");

		private static readonly XName XUiuDeviceId = XName.Get("UiuDeviceId", "http://www.sea.ch/EasyAccess");

		private static readonly XName XVntDeviceId = XName.Get("VntDeviceId", "http://www.sea.ch/EasyAccess");

		public override XName ElementName => XElementName;

		public XName CollectionElementName => XCollectionElementName;

		/// <summary>
		/// Returns null when the ComponentId child is missing or holds 0, so 0 counts as no
		/// reference. Text that is not an integer makes the int cast throw FormatException. For
		/// example, &lt;ComponentId&gt;5&lt;/ComponentId&gt; gives 5 and
		/// &lt;ComponentId&gt;0&lt;/ComponentId&gt; gives null.
		/// </summary>
		public int? GetComponentId(XElement element)
		{
			XElement xElement = element.Element(XComponentId);
			if (xElement != null && (int)xElement != 0)
			{
				return (int)xElement;
			}
			return null;
		}

		/// <summary>
		/// Follows the same missing-or-zero-gives-null rule as GetComponentId, applied to the
		/// MediumId child.
		/// </summary>
		public int? GetMediumId(XElement element)
		{
			XElement xElement = element.Element(XMediumId);
			if (xElement != null && (int)xElement != 0)
			{
				return (int)xElement;
			}
			return null;
		}

		/// <summary>
		/// Follows the same missing-or-zero-gives-null rule, applied to the UiuDeviceId child.
		/// </summary>
		public int? GetUiuDeviceId(XElement element)
		{
			XElement xElement = element.Element(XUiuDeviceId);
			if (xElement != null && (int)xElement != 0)
			{
				return (int)xElement;
			}
			return null;
		}

		/// <summary>
		/// Follows the same missing-or-zero-gives-null rule, applied to the VntDeviceId child.
		/// </summary>
		public int? GetVntDeviceId(XElement element)
		{
			XElement xElement = element.Element(XVntDeviceId);
			if (xElement != null && (int)xElement != 0)
			{
				return (int)xElement;
			}
			return null;
		}

		public EntityChange ReadEntity(XElement element)
		{
			return element.DeserializeSeaEntity<EntityChange>();
		}

		public XElement WriteEntity(EntityChange entity)
		{
			// The Id goes onto the serialized element as an extra attribute, named by the
			// inherited XIdx.
			XElement xElement = entity.Serialize(this.ElementName);
			xElement.SetAttributeValue(XIdx, entity.Id);
			return xElement;
		}
	}
}
