/*
 * Round-trips a SettingsNotification through an element with Id, DisableNotification and UserId
 * children in the inherited Namespace.
 */
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    public class SettingsNotificationXmlSerializer : EntityXmlSerializer, ISettingsNotificationXmlSerializer
    {
        private readonly XName xElementName = XName.Get("SettingsNotification", Namespace);
        private readonly XName xDisableNotification = XName.Get("DisableNotification", Namespace);
        private readonly XName xUserId = XName.Get("UserId", Namespace);
        private readonly XName xId = XName.Get("Id", Namespace);

        public override XName ElementName { get { return xElementName; } }

        public SettingsNotification ReadEntity(XElement element)
        {
            // All three children are required: the int and bool casts throw ArgumentNullException
            // when one is missing, and the bool cast throws FormatException on text that is not an
            // XML boolean.
            return new SettingsNotification
            {
                Id = (int)element.Element(xId),
                DisableNotification = (bool)element.Element(xDisableNotification),
                UserId = (int)element.Element(xUserId)
            };
        }

        public XElement WriteEntity(SettingsNotification entity)
        {
            var element = new XElement(xElementName);
            element.Add(new XElement(xId, entity.Id));
            // The bool is written in XML form, as true or false, which the bool cast in ReadEntity
            // parses back.
            element.Add(new XElement(xDisableNotification, entity.DisableNotification));
            element.Add(new XElement(xUserId, entity.UserId));

            return element;
        }
    }
}
