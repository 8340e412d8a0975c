/*
 * Maps door groups to and from DoorGroup elements that hold a name, a code, a description and,
 * when present, the cylinder codes of the linked electronic components. ReadEntity fills only the
 * scalar fields. The component links come back as bare codes through GetElectronicComponentsCodes,
 * and the caller must match them to components. WriteEntity also stamps the entity id as the index
 * attribute, which ReadEntity does not read back.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public class DoorGroupXmlSerializer : EntityXmlSerializer, IDoorGroupXmlSerializer
    {
        private readonly XName xElementName = XName.Get("DoorGroup", Namespace);
        private readonly XName xCollectionElementName = XName.Get("DoorGroups", Namespace);
        private readonly XName xName = XName.Get("Name", Namespace);
        private readonly XName xCode = XName.Get("Code", Namespace);
        private readonly XName xDescription = XName.Get("Description", Namespace);
        private readonly XName xComponents = XName.Get("ElComponents", Namespace);
        private readonly XName xComponentCode = XName.Get("ZylCode", Namespace);

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        public XName CollectionElementName
        {
            get { return this.xCollectionElementName; }
        }

        public DoorGroup ReadEntity(XElement element)
        {
            DoorGroup item = new DoorGroup();
            item.Name = this.GetChildElementValue(element, this.xName, 64);
            // The Code element is required, because the explicit int cast throws when it is
            // missing or is not an integer. Name and Description are instead read through
            // GetChildElementValue.
            item.DoorGroupCode = (int)element.Element(this.xCode);
            item.Description = this.GetChildElementValue(element, this.xDescription, 500);
            return item;
        }

        public XElement WriteEntity(DoorGroup entity)
        {
            XElement element = new XElement(ElementName);
            element.SetAttributeValue(XIdx, entity.Id);
            element.Add(new XElement(this.xName, entity.Name));
            element.Add(new XElement(this.xCode, entity.DoorGroupCode));
            element.Add(new XElement(this.xDescription, entity.Description));

            // ElComponents is written only for a non-empty collection, so a group without
            // components has no such child at all.
            if (entity.ElectronicComponents != null && entity.ElectronicComponents.Count > 0)
            {
                XElement components = new XElement(this.xComponents);
                foreach (ElectronicComponent comp in entity.ElectronicComponents)
                {
                    components.Add(new XElement(this.xComponentCode, comp.CylinderCode));
                }

                element.Add(components);
            }

            return element;
        }

        public int[] GetElectronicComponentsCodes(XElement doorGroupElement)
        {
            List<int> codes = new List<int>();
            // A missing ElComponents element gives an empty array rather than null. Example:
            // components with cylinder codes 3 and 9 are written as two ZylCode children and read
            // back as [3, 9]. Each code must parse as an integer, or the cast throws.
            XElement codesElement = doorGroupElement.Element(this.xComponents);
            if (codesElement != null)
            {
                foreach (XElement code in codesElement.Elements(this.xComponentCode))
                {
                    codes.Add((int)code);
                }
            }

            return codes.ToArray();
        }
    }
}
