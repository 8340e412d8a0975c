/*
 * Maps FloorPlan entities to and from FloorPlan elements through the generic serialization
 * extensions, with two extra rules that add file names for the thumbnail and the plan image. Both
 * names are derived from the entity Id, WriteEntity adds an idx attribute with the same Id, and
 * the two Read methods fetch the names back from an element.
 */
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Visualization;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization
{
	public class FloorPlanXmlSerializer : EntityXmlSerializer, IFloorPlanXmlSerializer
	{
		private readonly XName xElement = XName.Get("FloorPlan", Namespace);
		private readonly XName xCollectionElementName = XName.Get("FloorPlans", Namespace);
		private readonly XName xThumbnailElementName = XName.Get("FloorPlanThumbnailName", Namespace);
		private readonly XName xImageElementName = XName.Get("FloorPlanImageName", Namespace);
		private readonly SerializerRules rules;

		public override XName ElementName { get { return xElement; } }
		public XName CollectionElementName { get { return xCollectionElementName; } }

		public FloorPlanXmlSerializer()
		{
			rules = new SerializerRules();
			// Each rule adds a named value computed from the entity, numbered 1 and 2; the lambdas
			// cast to FloorPlan, so these rules fit floor plan entities only.
			rules.AddPropertySerializationRule(xThumbnailElementName.LocalName, 1, 
				e => GetThumbnailFileName((FloorPlan)e));
			rules.AddPropertySerializationRule(xImageElementName.LocalName, 2,
				e => GetFloorPlanImageName((FloorPlan)e));
		}

		public FloorPlan ReadEntity(XElement element)
		{
			return element.DeserializeSeaEntity<FloorPlan>(rules, false);
		}

		public XElement WriteEntity(FloorPlan entity)
		{
			var result = entity.Serialize(xElement, rules);
			result.Add(new XAttribute(XIdx, entity.Id)); // Using id for uniquely identifying floorplans within the import file
			return result;
		}

		public string GetThumbnailFileName(FloorPlan entity)
		{
			// A name is produced only when there are thumbnail bytes, e.g. Id 12 gives FPT_12.jpg;
			// a null or empty thumbnail gives null.
			return entity.Thumbnail != null && entity.Thumbnail.Length > 0 ? string.Format("FPT_{0}.jpg", entity.Id) : null;
		}

		public string GetFloorPlanImageName(FloorPlan entity)
		{
			// Same scheme with the FP_ prefix, e.g. FP_12.jpg, and it requires a non-empty bitmap.
			return entity.FloorPlanImage != null && entity.FloorPlanImage.Bitmap != null && entity.FloorPlanImage.Bitmap.Length > 0 ? string.Format("FP_{0}.jpg", entity.Id) : null;
		}

		public string ReadThumbnailFileName(XElement element)
		{
			var result = element.Element(xThumbnailElementName);
			return result != null ? result.Value : null;
		}

		public string ReadFloorPlanImageName(XElement element)
		{
			var result = element.Element(xImageElementName);
			return result != null ? result.Value : null;
		}
	}
}
