/*
 * Converts a black list between XML and a map from cylinder codes to medium codes, with each
 * blocked pairing stored as one Pair element that holds a medium code and a cylinder code.
 * WriteBlackList flattens a map of components to media into Pair elements under a BlackList
 * element. ReadBlackList groups Pair elements back by cylinder code, but it returns plain integer
 * codes and not entities. The two methods share only the XName fields, so writing and reading must
 * use the same element names.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Media;

    public class BlackListXmlSerializer : EntityXmlSerializer, IBlackListXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Pair", Namespace);
        private readonly XName xCollectionElementName = XName.Get("BlackList", Namespace);
        private readonly XName xMediumCode = XName.Get("KE_KeyCode", Namespace);
        private readonly XName xCylinderCode = XName.Get("ZY_ZylCode", Namespace);

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        public XName CollectionElementName
        {
            get { return this.xCollectionElementName; }
        }

        public Dictionary<int, IEnumerable<int>> ReadBlackList(XElement blackListElement)
        {
            Dictionary<int, IEnumerable<int>> blackList = new Dictionary<int, IEnumerable<int>>();

            // Only direct Pair children are read, and the explicit int casts throw if either code
            // element is missing or is not an integer. Example: pairs (cylinder 5, medium 10), (5,
            // 11) and (7, 10) give {5: [10, 11], 7: [10]}, and a repeated pair adds its medium
            // code twice.
            foreach (XElement el in blackListElement.Elements(this.xElementName))
            {
                int cylinderCode = (int)el.Element(this.xCylinderCode);
                int mediumCode = (int)el.Element(this.xMediumCode);

                IEnumerable<int> mediaCoes;
                if (!blackList.TryGetValue(cylinderCode, out mediaCoes))
                {
                    // Every value in the map is created here as a List<int>, which is why the cast
                    // to List<int> just below succeeds.
                    blackList[cylinderCode] = mediaCoes = new List<int>();
                }

                ((List<int>)mediaCoes).Add(mediumCode);
            }

            return blackList;
        }

        public XElement WriteBlackList(Dictionary<ElectronicComponent, IEnumerable<ElectronicMediumBase>> blackListRecords)
        {
            XElement collection = new XElement(this.xCollectionElementName);

            // A component with no media writes no Pair, so it does not appear in the map that
            // ReadBlackList returns.
            foreach (var item in blackListRecords)
            {
                foreach (var medium in item.Value)
                {
                    XElement element = new XElement(
                        this.xElementName,
                        new XElement(this.xMediumCode, medium.MediumCode),
                        new XElement(this.xCylinderCode, item.Key.CylinderCode));

                    collection.Add(element);
                }
            }

            return collection;
        }
    }
}
