/*
 * Reads and writes ConceptPosition entities as KPos elements holding the SEA id, the position text
 * and the sort order, with the same three children in both directions.
 */
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public class PositionXmlSerializer : EntityXmlSerializer, IPositionXmlSerializer
    {
        readonly XName xElement = XName.Get("KPos", Namespace);
        readonly XName xSeaId = XName.Get("ID", Namespace);
        readonly XName xPosition = XName.Get("Position", Namespace);
        readonly XName xOrder = XName.Get("Reihenfolge", Namespace);

        public override XName ElementName
        {
            get { return xElement; }
        }

        public ConceptPosition ReadEntity(XElement element)
        {
            // The int casts throw when ID or Reihenfolge is missing or not an integer, so both are
            // required on import.
            var concPos = new ConceptPosition()
            {
                SeaId = (int)element.Element(xSeaId),
                Position = GetChildElementValue(element, xPosition, 128),
                Order = (int)element.Element(xOrder)
            };

            return concPos;
        }

        public XElement WriteEntity(ConceptPosition entity)
        {
            var element = new XElement(ElementName);
            element.Add(new XElement(xSeaId, entity.SeaId));
            element.Add(new XElement(xPosition, entity.Position));
            element.Add(new XElement(xOrder, entity.Order));

            return element;
        }
    }
}
