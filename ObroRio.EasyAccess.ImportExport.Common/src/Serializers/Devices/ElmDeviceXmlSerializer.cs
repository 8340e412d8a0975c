/*
 * Maps ElmDevice entities to and from ElmDevice elements, using a rule set that converts the
 * ElmStatusId property between its integer and text forms. The same rules instance is passed to
 * both Serialize and DeserializeSeaEntity, so reading and writing accept the same status values.
 * Denied media are written as a DeniedMedia list of medium codes, and GetDeniedMediaCodes returns
 * them as plain integer codes.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.Devices;
    using ObroRio.EasyAccess.Data.Model.Extensions;
    using ObroRio.EasyAccess.Data.Model.Media;

    public class ElmDeviceXmlSerializer : EntityXmlSerializer, IElmDeviceXmlSerializer
    {
        /// <summary>
        /// Built once in the constructor and shared by ReadEntity and WriteEntity.
        /// </summary>
        private readonly SerializerRules rules;
        private readonly XName xElementName = XName.Get("ElmDevice", Namespace);
        private readonly XName xCollectionElementName = XName.Get("ElmDevices", Namespace);
        private readonly XName xDeniedMediaCollectionName = XName.Get("DeniedMedia", Namespace);
        private readonly XName xDeniedMediumCodeName = XName.Get("MediumCode", Namespace);

        public ElmDeviceXmlSerializer()
        {
            this.rules = new SerializerRules();
            this.rules.AddEnumerationRule("ElmStatusId", ConvertElmStatusIdToXml, GetElmStatusIdFromXml);
        }

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        public XName CollectionElementName 
        {
            get { return this.xCollectionElementName; }
        }

        public IEnumerable<int> GetDeniedMediaCodes(XElement element)
        {
            var xCollecitonElement = element.Element(this.xDeniedMediaCollectionName);
            // A missing DeniedMedia child throws, while an empty one gives an empty list. The list
            // is built at once, and each code must parse as an integer or the cast throws.
            if (xCollecitonElement == null)
            {
                throw new InvalidOperationException();
            }

            return xCollecitonElement.Elements(this.xDeniedMediumCodeName).Select(mc => (int)mc).ToList();
        }

        public ElmDevice ReadEntity(XElement element)
        {            
            return element.DeserializeSeaEntity<ElmDevice>(this.rules);
        }

        public XElement WriteEntity(ElmDevice entity)
        {
            var element = entity.Serialize(this.xElementName, this.rules);

            element.SetAttributeValue(XIdx, entity.Id);

            // DeniedMedia is added even when no media are denied, so the output of WriteEntity
            // never makes GetDeniedMediaCodes throw.
            var deniedMedia = new XElement(this.xDeniedMediaCollectionName);
            foreach (ElectronicMediumBase medium in entity.DeniedMedia)
            {
                deniedMedia.Add(new XElement(this.xDeniedMediumCodeName, medium.MediumCode));
            }

            element.Add(deniedMedia);
            return element;
        }

        private static int GetElmStatusIdFromXml(string xmlValue)
        {
            // Only the exact strings "1" to "6" are accepted. For example, "4" gives 4, while
            // "04", " 4" or "7" throw ArgumentException.
            switch (xmlValue)
            {
                case "1": return 1;
                case "2": return 2;
                case "3": return 3;
                case "4": return 4;
                case "5": return 5;
                case "6": return 6;
                default: throw new ArgumentException("xmlValue");
            }
        }
        
        private static string ConvertElmStatusIdToXml(int elmStatusId)
        {
            // Maps the same range in the other direction: 1 to 6 become their digit strings, and
            // any other id, such as 0, throws ArgumentException. A device with a status outside
            // that range therefore cannot be written.
            switch (elmStatusId)
            {
                case 1: return "1";
                case 2: return "2";
                case 3: return "3";
                case 4: return "4";
                case 5: return "5";
                case 6: return "6";
                default: throw new ArgumentException("elmStatusId");
            }
        }
    }
}
