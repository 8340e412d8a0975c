/*
 * Round-trips a QuickAccessToolbarLayout through an element that holds Id, SerializedLayout and
 * UserId children, all named in the inherited Namespace.
 */
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    public class QuickAccessToolbarLayoutXmlSerializer : EntityXmlSerializer, IQuickAccessToolbarLayoutXmlSerializer
    {
        private readonly XName xElementName = XName.Get("QuickAccessToolbarLayout", Namespace);
        private readonly XName xId = XName.Get("Id", Namespace);
        private readonly XName xSerializedLayout = XName.Get("SerializedLayout", Namespace);
        private readonly XName xUserId = XName.Get("UserId", Namespace);

        public override XName ElementName { get { return xElementName; } }

        /// <summary>
        /// Finds the children by name, not by position; a missing Id or UserId throws, and a
        /// missing SerializedLayout reads as null.
        /// </summary>
        public QuickAccessToolbarLayout ReadEntity(XElement element)
        {
            return new QuickAccessToolbarLayout
            {
                Id = (int)element.Element(xId),
                SerializedLayout = (string)element.Element(xSerializedLayout),
                UserId = (int)element.Element(xUserId)
            };
        }

        /// <summary>
        /// Writes the three children in a fixed order; a null SerializedLayout becomes an empty
        /// element, which reads back as an empty string instead of null.
        /// </summary>
        public XElement WriteEntity(QuickAccessToolbarLayout entity)
        {
            var element = new XElement(xElementName);
            element.Add(new XElement(xId, entity.Id));
            element.Add(new XElement(xSerializedLayout, entity.SerializedLayout));
            element.Add(new XElement(xUserId, entity.UserId));

            return element;
        }
    }
}
