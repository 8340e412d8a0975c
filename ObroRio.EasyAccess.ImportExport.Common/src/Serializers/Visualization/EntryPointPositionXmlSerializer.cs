/*
 * Maps entry point map positions to and from EntryPointPosition elements through the generic
 * DeserializeSeaEntity and Serialize extensions, with no custom rules. WriteEntity also adds an
 * idx attribute carrying the entity Id, the attribute that the base GetImportId reads.
 */
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.Data.Model.Extensions;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization
{
	public class EntryPointPositionXmlSerializer : EntityXmlSerializer, IEntryPointPositionXmlSerializer
	{
		private readonly XName xElement = XName.Get("EntryPointPosition", Namespace);
		private readonly XName xCollectionElementName = XName.Get("EntryPointPositions", Namespace);

		public override XName ElementName { get { return xElement; } }
		public XName CollectionElementName { get { return xCollectionElementName; } }

		public EntryPointMapPosition ReadEntity(XElement element)
		{
			return element.DeserializeSeaEntity<EntryPointMapPosition>(null, false);
		}

		public XElement WriteEntity(EntryPointMapPosition entity)
		{
			var result = entity.Serialize(xElement, null);
			result.Add(new XAttribute(XIdx, entity.Id)); // Using id for uniquely identifying entrypoint positions within the import file
			return result;
		}
	}
}
