/*
 * Maps a PersonGroup to a Group element that carries its Id as an XIdx attribute and its Name and
 * Description as child elements. It also exposes PersonDefinitions and PersonGroups as the names
 * of the enclosing elements; PersonDefinitions is the same name the status serializer exposes.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model.People;

    public class PersonGroupXmlSerializer : EntityXmlSerializer, IPersonGroupXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Group", "http://www.sea.ch/EasyAccess");
        private readonly XName xDefinitionsElementName = XName.Get("PersonDefinitions", "http://www.sea.ch/EasyAccess");
        private readonly XName xCollectionElementName = XName.Get("PersonGroups", "http://www.sea.ch/EasyAccess");
        private readonly XName xName = XName.Get("Name", "http://www.sea.ch/EasyAccess");
        private readonly XName xDescription = XName.Get("Description", "http://www.sea.ch/EasyAccess");
           
        public XName DefinitionsElementName => this.xDefinitionsElementName;

        public XName CollectionElementName => this.xCollectionElementName;

        public override XName ElementName => this.xElementName;

        public PersonGroup ReadEntity(XElement element)
        {
            // Only Name and Description are set, with 128 and 500 passed as the third argument to
            // GetChildElementValue. The XIdx attribute that WriteEntity writes is not read here,
            // so the returned group keeps its default Id.
            return new PersonGroup
            {
                Name = GetChildElementValue(element, this.xName, 128),
                Description = GetChildElementValue(element, this.xDescription, 500)
            };
        }

        public XElement WriteEntity(PersonGroup entity)
        {
            var result = new XElement(this.ElementName);
            result.SetAttributeValue(this.XIdx, entity.Id);
            result.Add(new XElement(this.xName, entity.Name));
            result.Add(new XElement(this.xDescription, entity.Description));
            return result;
        }
    }
}
