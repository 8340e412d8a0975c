/*
 * Maps a ReportTemplate to a ReportTemplate element holding its Id, a logo picture file name and
 * one ReportTemplateText child per part. Each part's TextVersion and LanguageOptionId are 0-based
 * in XML and 1-based in the model: writing maps 1–4 to 0–3, reading maps 0–3 back to 1–4, and
 * out-of-range integers fall to the first entry. ReadEntity ignores PicturePath, whose name is
 * derived from the Id.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Reports
{
    using System.Globalization;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model.Reports;

    public class ReportTemplateSerializer : EntityXmlSerializer, IReportTemplateSerializer
    {
        private readonly XName xElementName = XName.Get("ReportTemplate", "http://www.sea.ch/EasyAccess");
        private readonly XName xId = XName.Get("Id", "http://www.sea.ch/EasyAccess");
        private readonly XName xNameId = XName.Get("NameId", "http://www.sea.ch/EasyAccess");
        private readonly XName xPicturePath = XName.Get("PicturePath", "http://www.sea.ch/EasyAccess");
        private readonly XName xTextType = XName.Get("TextType", "http://www.sea.ch/EasyAccess");
        private readonly XName xValue = XName.Get("Value", "http://www.sea.ch/EasyAccess");
        private readonly XName xReportTemplateText = XName.Get("ReportTemplateText", "http://www.sea.ch/EasyAccess");
        private readonly XName xTextVersionId = XName.Get("TextVersion", "http://www.sea.ch/EasyAccess");
        private readonly XName xLanguageOptionId = XName.Get("LanguageOptionId", "http://www.sea.ch/EasyAccess");
        
        public XName XPicturePath => this.xPicturePath;
        public override XName ElementName => this.xElementName;
        public XName XReportTemplateText => this.xReportTemplateText;

        public ReportTemplate ReadEntity(XElement element)
        {
            // Id is required, and a missing element makes the int cast throw. Parts are appended,
            // in document order, to the collection the new template already holds.
            var result = new ReportTemplate
            {
                Id = (int)element.Element(this.xId)
            };

            foreach (var reportTemplateTextElement in element.Elements(this.xReportTemplateText))
            {
                result.Parts.Add(this.ReadReportTemplateText(reportTemplateTextElement));
            }

            return result;
        }

        public XElement WriteEntity(ReportTemplate entity)
        {
            var result = new XElement(this.xElementName);
            result.Add(new XElement(this.xId, entity.Id));
            // Only a file name derived from the Id is written; for example, Id 5 gives R_5.jpg.
            result.Add(new XElement(this.xPicturePath, this.GetReportLogoPictureName(entity)));

            foreach (var reportTemplateText in entity.Parts)
            {
                result.Add(this.WriteReportTemplateText(reportTemplateText));
            }

            return result;
        }

        /// <summary>
        /// The template id is read from the NameId element. Id, NameId and TextType are required
        /// int elements, while a missing Value gives null.
        /// </summary>
        private ReportTemplateText ReadReportTemplateText(XElement element)
        {
            var result = new ReportTemplateText
            {
                Id = (int)element.Element(this.xId),
                TemplateId = (int)element.Element(this.xNameId),
                TextType = (int)element.Element(this.xTextType),
                TextVersionId = this.GetReportTemplateVersionIdFromXml((string)element.Element(this.xTextVersionId)),
                LanguageOptionId = this.GetReportTemplateLanguageOptionIdFromXml((string)element.Element(this.xLanguageOptionId)),
                Value = (string)element.Element(this.xValue)
            };

            return result;
        }

        private XElement WriteReportTemplateText(ReportTemplateText entity)
        {
            var result = new XElement(this.xReportTemplateText);
            result.Add(new XElement(this.xId, entity.Id));
            result.Add(new XElement(this.xNameId, entity.TemplateId));
            result.Add(new XElement(this.xTextType, entity.TextType));
            // The model ids are converted to their 0-based XML form here and converted back in
            // ReadReportTemplateText.
            result.Add(new XElement(this.xTextVersionId, this.ConvertReportTemplateVersionToXml(entity.TextVersionId)));
            result.Add(new XElement(this.xLanguageOptionId, this.ConvertReportTemplateLanguageOptionIdToXml(entity.LanguageOptionId)));
            result.Add(new XElement(this.xValue, entity.Value));

            return result;
        }

        /// <summary>
        /// Maps model ids 1–4 to 0–3. Any other value, for example 7, becomes 0, which reads back
        /// as 1, so such values do not survive a round trip.
        /// </summary>
        private int ConvertReportTemplateLanguageOptionIdToXml(int languageOptionId)
        {
            switch (languageOptionId)
            {
                case 1: return 0;
                case 2: return 1;
                case 3: return 2;
                case 4: return 3;
                default: return 0;
            }
        }

        private int GetReportTemplateLanguageOptionIdFromXml(string xmlValue)
        {
            int result;
            if (!int.TryParse(xmlValue, out result))
            {
                return result;
            }

            // XML values 0–3 map to 1–4, so "2" gives 3. Any other integer, for example "9", gives
            // 1.
            switch (result)
            {
                case 0: return 1;
                case 1: return 2;
                case 2: return 3;
                case 3: return 4;
                default: return 1;
            }
        }

        private int GetReportTemplateVersionIdFromXml(string xmlValue)
        {
            int result;
            if (!int.TryParse(xmlValue, out result))
            {
                return result;
            }

            // Uses the same mapping as the language option: 0–3 become 1–4, and any other integer
            // becomes 1.
            switch (result)
            {
                case 0: return 1;
                case 1: return 2;
                case 2: return 3;
                case 3: return 4;
                default: return 1;
            }
        }

        /// <summary>
        /// Maps version ids 1–4 to 0–3 and anything else to 0; for example, 2 gives 1.
        /// </summary>
        private int ConvertReportTemplateVersionToXml(int reportTemplateVersionId)
        {
            switch (reportTemplateVersionId)
            {
                case 1: return 0;
                case 2: return 1;
                case 3: return 2;
                case 4: return 3;
                default: return 0;
            }
        }

        private string GetReportLogoPictureName(ReportTemplate entity)
        {
            // The invariant culture keeps the file name independent of the current culture.
            return string.Format(CultureInfo.InvariantCulture, "R_{0}.jpg", entity.Id);
        }
    }
}
