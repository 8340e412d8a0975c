/*
 * Converts Hierarchy entities to and from HierarchyNode elements under an EntryPointHierarchyTree
 * collection. The Serialize and DeserializeSeaEntity extension methods do the field mapping.
 * Writing then adds the entity's Id as the Idx attribute.
 */
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public class HierarchyXmlSerializer : EntityXmlSerializer, IHierarchyXmlSerializer
    {
        private readonly XName xElement = XName.Get("HierarchyNode", Namespace);
        private readonly XName xCollectionElementName = XName.Get("EntryPointHierarchyTree", Namespace);
        public override XName ElementName
        {
            get
            {
                return this.xElement;
            }
        }

        public XName CollectionElementName
        {
            get { return this.xCollectionElementName; }
        }

        public Hierarchy ReadEntity(XElement element)
        {
            // Called without a rules argument, unlike the ElmDevice serializer, so no custom value
            // converters apply.
            return element.DeserializeSeaEntity<Hierarchy>();
        }

        public XElement WriteEntity(Hierarchy entity)
        {
            XElement element = entity.Serialize(this.xElement);
            // XElement.Add throws if Serialize already produced an Idx attribute, unlike the
            // SetAttributeValue calls used by the other serializers.
            element.Add(new XAttribute(XIdx, entity.Id));
            return element;
        }
    }
}
