/*
 * Supplies the SystemData element name in the inherited Namespace and builds a new, childless
 * element with it on each WriteRootElement call.
 */
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.SystemData
{
    public class SystemDataXmlSerializer : EntityXmlSerializer, ISystemDataXmlSerializer
    {
        public XElement WriteRootElement()
        {
            return new XElement(ElementName);
        }

        public override XName ElementName
        {
            get { return XName.Get("SystemData", Namespace); }
        }
    }
}
