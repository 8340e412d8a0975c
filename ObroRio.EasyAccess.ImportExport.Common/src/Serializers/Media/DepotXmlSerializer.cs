/*
 * Converts media depots to and from XML in the shared namespace. WriteEntity emits a Depot element
 * with an id attribute and Name and Description children. ReadEntity builds a new depot from those
 * two children, and GetImportId reads the same id attribute.
 */
using System.Xml.Linq;
using Autofac;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    public class DepotXmlSerializer : EntityXmlSerializer, IDepotXmlSerializer
    {
        internal readonly XName XCollectionElementName = XName.Get("MediaDepots", Namespace);


        private readonly XName xElementName = XName.Get("Depot", Namespace);
        internal readonly XName XName = XName.Get("Name", Namespace);
        private readonly XName xDescription = XName.Get("Description", Namespace);

        /// <summary>
        /// This attribute name has no namespace, unlike the element names, so it matches exactly
        /// the attribute that WriteEntity sets.
        /// </summary>
        private readonly XName xId = XName.Get("id");

        public override XName ElementName { get { return xElementName; } }
        public XName CollectionElementName { get { return XCollectionElementName; } }


        public override int GetImportId(XElement element, bool mandatory = true)
        {
            var att = element.Attribute(xId);
            // An id that is not an integer makes the cast throw. Without the attribute, the base
            // class resolves the id, and the mandatory flag is passed on.
            if (att != null)
                return (int) att;
            return base.GetImportId(element,mandatory);
        }

        public MediaDepot ReadEntity(XElement element)
        {
            // Only Name and Description are read here; the id comes separately through
            // GetImportId.
            return new MediaDepot
            {
                Name = GetChildElementValue(element, XName, 64),
                Description = GetChildElementValue(element, xDescription, 64),
            };
        }

        public XElement WriteEntity(MediaDepot entity)
        {
            var xEntity = new XElement(xElementName);
            xEntity.SetAttributeValue(xId, entity.Id);
            xEntity.Add(new XElement(XName, entity.Name));
            xEntity.Add(new XElement(xDescription, entity.Description));
            return xEntity;
        }
    }
}
