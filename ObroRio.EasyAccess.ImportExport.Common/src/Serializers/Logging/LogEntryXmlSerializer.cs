/*
 * Maps a LogEntry to and from a LogEntry XML element whose children all share one namespace.
 * WriteEntity emits Content, EventId, Id, LogTypeId, TimeStamp and Username in that order.
 * ReadEntity looks each child up by name, so child order does not matter on read, and EventId is
 * the only field it treats as optional.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Logging
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Data.Model.Logging;

    /// <summary>
    /// Serializer to convert LogEntry to and from Xml files..
    /// </summary>
    public class LogEntryXmlSerializer : EntityXmlSerializer, ILogEntryXmlSerializer
    {
        private readonly XName xElementName = XName.Get("LogEntry", "http://www.sea.ch/EasyAccess");
        private readonly XName xContent = XName.Get("Content", "http://www.sea.ch/EasyAccess");
        private readonly XName xEventId = XName.Get("EventId", "http://www.sea.ch/EasyAccess");
        private readonly XName xId = XName.Get("Id", "http://www.sea.ch/EasyAccess");
        private readonly XName xLogTypeId = XName.Get("LogTypeId", "http://www.sea.ch/EasyAccess");
        private readonly XName xTimeStamp = XName.Get("TimeStamp", "http://www.sea.ch/EasyAccess");
        private readonly XName xUsername = XName.Get("Username", "http://www.sea.ch/EasyAccess");

        public override XName ElementName
        {
            get
            {
                return this.xElementName;
            }
        }

        /// <summary>
        /// Reads a LogEntry from the stream.
        /// </summary>
        /// <param name="element">
        /// The element to be retrieved.
        /// </param>
        /// <returns>
        /// The <see cref="LogEntry"/>.
        /// </returns>
        public LogEntry ReadEntity(XElement element)
        {
            // These are explicit XElement casts. A missing Content or Username element gives null.
            // A missing Id, LogTypeId or TimeStamp element makes the int or DateTime cast throw,
            // and so does text that does not parse.
            var result = new LogEntry()
            {
                Content = (string)element.Element(this.xContent),
                Id = (int)element.Element(this.xId),
                LogTypeId = (int)element.Element(this.xLogTypeId),
                TimeStamp = (DateTime)element.Element(this.xTimeStamp),
                Username = (string)element.Element(this.xUsername),
            };

            // EventId keeps its default when the element is absent or holds only whitespace.
            // Otherwise int.Parse runs and throws on non-numeric text: "12" sets 12, while "x"
            // throws.
            var eventIdElement = element.Element(this.xEventId);
            if (eventIdElement != null && !string.IsNullOrWhiteSpace(eventIdElement.Value))
            {
                result.EventId = int.Parse(eventIdElement.Value);
            }

            return result;
        }

        /// <summary>
        /// Writes a <see cref="LogEntry"/> to the XML file.
        /// </summary>
        /// <param name="entity">The LogEntry to be written.</param>
        /// <returns>The <see cref="XElement"/>.</returns>
        public XElement WriteEntity(LogEntry entity)
        {
            var result = new XElement(this.xElementName);
            result.Add(new XElement(this.xContent, entity.Content));
            // An XElement built with null content is written empty. ReadEntity treats an empty
            // EventId as absent, so a null value reads back unset.
            result.Add(new XElement(this.xEventId, entity.EventId));
            result.Add(new XElement(this.xId, entity.Id));
            result.Add(new XElement(this.xLogTypeId, entity.LogTypeId));
            // The DateTime is written in XmlConvert round-trip form, which the (DateTime) cast in
            // ReadEntity parses back.
            result.Add(new XElement(this.xTimeStamp, entity.TimeStamp));
            result.Add(new XElement(this.xUsername, entity.Username));
            return result;
        }
    }
}
