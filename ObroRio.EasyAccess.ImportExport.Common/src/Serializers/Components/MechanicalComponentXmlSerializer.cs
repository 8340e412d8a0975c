/*
 * Converts MechanicalComponent entities to and from MecComp XML elements. ReadEntity fills the
 * entity from child elements, while the position text and status id are left to GetPosition and
 * ReadVStatusId for the caller to handle separately. WriteEntity emits the columns in a fixed
 * order and tags both descriptions with the current culture's language. It writes VStatusId only
 * when the entity has a status, and adds the Id as an attribute.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public class MechanicalComponentXmlSerializer : EntityXmlSerializer, IMechanicalComponentXmlSerializer
    {
        readonly XName xForeignPosition=XName.Get("ForeignPosition", Namespace);

        Tuple<string, int>[] planPositions = new Tuple<string, int>[0];

        readonly XName xElementName = XName.Get("MecComp", Namespace);
        internal readonly XName XCylinderNumber = XName.Get("ZY_ZylNr", Namespace);
        internal readonly XName XStatus = XName.Get("ZY_StatusEl", Namespace);
        internal readonly XName XPosition = XName.Get("ZY_Position", Namespace);
        internal readonly XName XArticleNumber = XName.Get("ZY_ArtNrSEA", Namespace);
        internal readonly XName XNote = XName.Get("ZY_Bemerkung", Namespace);
        internal readonly XName XExistsAlternativeArticleNumber = XName.Get("AlternBauteile", Namespace);
        internal readonly XName XAlternativeArticleNumber = XName.Get("AlternBautgewaehlt", Namespace);
        internal readonly XName XCount = XName.Get("Menge", Namespace);
        internal readonly XName XDescription1 = XName.Get("Description", Namespace);
        internal readonly XName XDescription2 = XName.Get("Description2", Namespace);
        internal readonly XName XVStatusId = XName.Get("VStatusId", Namespace);

        public override XName ElementName
        {
            get { return xElementName; }
        }

        const string Language = "language";

        public MechanicalComponent ReadEntity(XElement element)
        {
            // Count is read as a float and rounded up, so 2.3 becomes 3 and 2.0 stays 2. The
            // explicit casts here throw when Menge, ZY_ZylNr or AlternBauteile is missing.
            var count = (float)element.Element(XCount);
            var mechanicalComponent = new MechanicalComponent
            {
                CylinderNumber = (int)element.Element(XCylinderNumber),
                ArticleNumber = GetChildElementValue(element, XArticleNumber, 30),
                ExistsAlternativeArticle = (bool)element.Element(XExistsAlternativeArticleNumber),
                AlternativeArticle = GetChildElementValue(element, XAlternativeArticleNumber, 30),
                Note = GetChildElementValue(element, XNote, 512),
                Description1 = GetChildElementValueForCurrentLanguage(element, XDescription1, 50),
                Description2 = GetChildElementValueForCurrentLanguage(element, XDescription2, 50),
                Count = (int)Math.Ceiling(count),
                ForeignPosition = GetChildElementValue(element, xForeignPosition)
            };
            return mechanicalComponent;
        }

        public string GetPosition(XElement element)
        {
            return GetChildElementValue(element, XPosition);
        }

        public int? ReadVStatusId(XElement element)
        {
            // An absent VStatusId, which WriteEntity omits when StatusId is null, reads as null
            // instead of failing in the int cast.
            if (element.Element(XVStatusId) == null)
            {
                return null;
            }
            return (int)element.Element(XVStatusId);
        }

        public XElement WriteEntity(MechanicalComponent entity)
        {
            var element = new XElement(ElementName);
            element.Add(new XElement(XCylinderNumber, entity.CylinderNumber));
            // The status column is written as the constant 1 and is not read back by ReadEntity.
            element.Add(new XElement(XStatus, 1));
            // A null position produces an empty element rather than no element. When
            // ConceptPositionId is set, the ConceptPosition navigation must be loaded to supply
            // its text.
            element.Add(new XElement(XPosition, entity.ConceptPositionId.HasValue ? entity.ConceptPosition.Position : null));
            element.Add(new XElement(XArticleNumber, entity.ArticleNumber));
            element.Add(new XElement(XNote, entity.Note));
            // Written as 1 or 0, which the bool cast in ReadEntity parses back.
            element.Add(new XElement(XExistsAlternativeArticleNumber, entity.ExistsAlternativeArticle ? 1 : 0));
            element.Add(new XElement(XAlternativeArticleNumber, entity.AlternativeArticle));
            element.Add(new XElement(XCount, entity.Count));

            XElement descr1 = new XElement(XDescription1, entity.Description1);
            // The language code comes from the current culture at write time, for example de under
            // a German culture, so the same entity can export with different tags.
            descr1.SetAttributeValue(Language, System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            element.Add(descr1);

            XElement descr2 = new XElement(XDescription2, entity.Description2);
            descr2.SetAttributeValue(Language, System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            element.Add(descr2);
            if (entity.StatusId.HasValue)
            {
                element.Add(new XElement(XVStatusId, entity.StatusId));
            }

            element.Add(new XElement(xForeignPosition, entity.ForeignPosition));

            element.Add(new XAttribute(XIdx, entity.Id));
            return element;
        }
    }
}
