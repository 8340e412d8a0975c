/*
 * Maps ComponentStatus entities to and from ComponentVStatus elements, which sit under a
 * ComponentVStatuses collection element, with all names in the inherited Namespace. Reading fills
 * only Name and Description. Writing also sets the Idx attribute, but ReadEntity never reads it
 * back, so the key does not reach the returned entity on import.
 */
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public class ComponentStatusXmlSerializer : EntityXmlSerializer, IComponentStatusXmlSerializer
    {
        private readonly XName xCollectionElementName = XName.Get("ComponentVStatuses", Namespace);
        private readonly XName xElementName = XName.Get("ComponentVStatus", Namespace);
        private readonly XName xName = XName.Get("Name", Namespace);
        private readonly XName xDescription = XName.Get("Description", Namespace);

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        public XName CollectionElementName
        {
            get { return this.xCollectionElementName; }
        }

        /// <summary>
        /// Name and description are each read with a length argument of 64.
        /// </summary>
        public ComponentStatus ReadEntity(XElement element)
        {
            // Id and ImportKey keep their defaults here, because the Idx attribute is not read.
            return new ComponentStatus()
            {
                Name = this.GetChildElementValue(element, this.xName, 64),
                Description = this.GetChildElementValue(element, this.xDescription, 64)
            };
        }

        public XElement WriteEntity(ComponentStatus entity)
        {
            XElement element = new XElement(this.xElementName);
            // ImportKey takes precedence over Id whenever it is set, so the exported key can
            // differ from the database Id.
            element.SetAttributeValue(XIdx, entity.ImportKey ?? entity.Id);
            // A null Name or Description still writes the element, as an empty one, rather than
            // omitting it.
            element.Add(new XElement(this.xName, entity.Name));
            element.Add(new XElement(this.xDescription, entity.Description));
            return element;
        }
    }
}
