namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Logging
{
    using System;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model.Logging;

    /// <summary>
    /// Serializer to convert ErrorLog to and from Xml files..
    /// </summary>
    public class ErrorLogXmlSerializer : EntityXmlSerializer, IErrorLogXmlSerializer
    {
        private readonly XName xElementName = XName.Get("ErrorLog", "http://www.sea.ch/EasyAccess");
        private readonly XName xContent = XName.Get("Content", "http://www.sea.ch/EasyAccess");
        private readonly XName xErrorMessage = XName.Get("ErrorMessage", "http://www.sea.ch/EasyAccess");
        /// <summary>
        /// The element is literally named "xId" in the file, unlike the "Id" used by the other
        /// serializers. Both reading and writing rely on that name.
        /// </summary>
        private readonly XName xId = XName.Get("xId", "http://www.sea.ch/EasyAccess");
        private readonly XName xLoginName = XName.Get("LoginName", "http://www.sea.ch/EasyAccess");
        private readonly XName xTimeStamp = XName.Get("TimeStamp", "http://www.sea.ch/EasyAccess");

        public override XName ElementName
        {
            get
            {
                return this.xElementName;
            }
        }

        /// <summary>
        /// Reads an ErrorLog from the stream.
        /// </summary>
        /// <param name="element">
        /// The element to be retrieved.
        /// </param>
        /// <returns>
        /// The <see cref="ErrorLog"/>.
        /// </returns>
        public ErrorLog ReadEntity(XElement element)
        {
            // The Id and TimeStamp casts throw when their element is missing or unparsable. The
            // string fields become null instead.
            var result = new ErrorLog
            {
                Content = (string)element.Element(this.xContent),
                ErrorMessage = (string)element.Element(this.xErrorMessage),
                Id = (int)element.Element(this.xId),
                LoginName = (string)element.Element(this.xLoginName),
                TimeStamp = (DateTime)element.Element(this.xTimeStamp)
            };

            return result;
        }

        /// <summary>
        /// Writes a <see cref="ErrorLog"/> to the XML file.
        /// </summary>
        /// <param name="entity">
        /// The ErrorLog to be written.
        /// </param>
        /// <returns>
        /// The <see cref="XElement"/>.
        /// </returns>
        public XElement WriteEntity(ErrorLog entity)
        {
            var result = new XElement(this.xElementName);
            result.Add(new XElement(this.xContent, entity.Content));
            result.Add(new XElement(this.xErrorMessage , entity.ErrorMessage));
            result.Add(new XElement(this.xId , entity.Id));
            result.Add(new XElement(this.xLoginName, entity.LoginName));
            // LINQ to XML writes the DateTime in XML date format, which the DateTime cast in
            // ReadEntity parses back.
            result.Add(new XElement(this.xTimeStamp, entity.TimeStamp));
            return result;
        }
    }
}
