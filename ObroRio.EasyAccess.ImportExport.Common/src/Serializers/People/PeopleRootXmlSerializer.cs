/*
 * Supplies the People root element name. WriteEntity returns that element empty whatever person is
 * passed, and ReadEntity returns null, so no person data passes through this class.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model.People;

    public class PeopleRootXmlSerializer : EntityXmlSerializer, IPeopleRootXmlSerializer
    {
        private readonly XName xPeopleRoot = XName.Get("People", "http://www.sea.ch/EasyAccess");

        public override XName ElementName => this.xPeopleRoot;

        public Person ReadEntity(XElement element)
        {
            return null;
        }

        public XElement WriteEntity(Person entity)
        {
            return new XElement(this.xPeopleRoot);
        }
    }
}
