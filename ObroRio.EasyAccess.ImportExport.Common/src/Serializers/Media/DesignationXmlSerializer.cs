/*
 * Maps designations to and from KBez XML elements through a SerializerRules set that the
 * constructor fills. Reading and writing both go through the shared SerializerExtensions helpers.
 * Writing also adds the entity id as an attribute named by XIdx.
 */
using System.Xml.Linq;
using Autofac;
using ObroRio.EasyAccess.Data.Model.Media;
using SerializerExtensions = ObroRio.EasyAccess.Data.Model.Extensions.SerializerExtensions;
using SerializerRules = ObroRio.EasyAccess.Data.Model.Extensions.SerializerRules;
using SerializerType = ObroRio.EasyAccess.Data.Model.Extensions.SerializerType;


namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    public class DesignationXmlSerializer : EntityXmlSerializer, IDesignationXmlSerializer
    {
        private readonly XName xElementName = XName.Get("KBez", Namespace);

        internal readonly XName XCode = XName.Get("KB_ID", Namespace);
        internal readonly XName XName = XName.Get("KM_Bezeichnung", Namespace);
        internal readonly XName XSequential = XName.Get("KM_KeyReihenfolge", Namespace);
        internal readonly XName XUsage = XName.Get("Benutzung", Namespace);

        private readonly SerializerRules rules;

        public DesignationXmlSerializer()
        {
            rules = new SerializerRules();

            // KB_ID maps to SeaId, and zero stands for null in both directions. A null SeaId is
            // written as 0, and on reading "0" becomes null while "12" becomes 12. Text that is
            // not an integer makes int.Parse throw.
            rules.AddPropertySerializationRule("KB_ID", 0, e => ((Designation) e).SeaId ?? 0, 
                (s, e) => { ((Designation) e).SeaId = int.Parse(s) == 0 ? (int?) null : int.Parse(s); }, SerializerType.Xml);
        }


        public override XName ElementName { get { return xElementName; } }

        public Designation ReadEntity(XElement element)
        {
            return SerializerExtensions.DeserializeSeaEntity<Designation>(element, rules, false);
        }

        public XElement WriteEntity(Designation entity)
        {
            var element = SerializerExtensions.Serialize(entity, xElementName, rules);
            // The id is added after the rule-based serialization, as an attribute rather than
            // through a rule.
            element.Add(new XAttribute(XIdx, entity.Id));
            return element;
        }
    }
}
