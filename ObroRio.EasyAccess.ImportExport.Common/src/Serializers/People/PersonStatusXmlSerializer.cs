/*
 * Maps a PersonStatus to a Status element in the same shape as the group serializer: Id as the
 * XIdx attribute, Name and Description as child elements, and PersonDefinitions and PersonStatuses
 * as the enclosing element names.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model.People;

    public class PersonStatusXmlSerializer : EntityXmlSerializer, IPersonStatusXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Status", "http://www.sea.ch/EasyAccess");
        private readonly XName xDefinitionsElementName = XName.Get("PersonDefinitions", "http://www.sea.ch/EasyAccess");
        private readonly XName xCollectionElementName = XName.Get("PersonStatuses", "http://www.sea.ch/EasyAccess");
        private readonly XName xName = XName.Get("Name", "http://www.sea.ch/EasyAccess");
        private readonly XName xDescription = XName.Get("Description", "http://www.sea.ch/EasyAccess");
        
        public XName DefinitionsElementName =>
            this.xDefinitionsElementName;

        public XName CollectionElementName =>
            this.xCollectionElementName;

        public override XName ElementName =>
            this.xElementName;

        public PersonStatus ReadEntity(XElement element)
        {
            // Both fields pass 64 as the third argument to GetChildElementValue, unlike the group
            // serializer's 128 and 500. The XIdx attribute is not read, so Id stays at its
            // default.
            return new PersonStatus
            {
                Name = GetChildElementValue(element, this.xName, 64),
                Description = GetChildElementValue(element, this.xDescription, 64)
            };
        }

        public XElement WriteEntity(PersonStatus entity)
        {
            var result = new XElement(this.ElementName);
            // The Id goes in an attribute rather than a child element, so anything reading this
            // XML must look for XIdx on the Status element itself.
            result.SetAttributeValue(this.XIdx, entity.Id);
            result.Add(new XElement(this.xName, entity.Name));
            result.Add(new XElement(this.xDescription, entity.Description));
            return result;
        }
    }
}
