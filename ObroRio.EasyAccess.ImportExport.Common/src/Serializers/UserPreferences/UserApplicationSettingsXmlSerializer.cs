/*
 * Round-trips UserApplicationSettings through an element with six integer children in the
 * inherited Namespace: the id, the culture, the user and three default template option ids.
 * ReadEntity matches children by name while WriteEntity emits them in a fixed order, so reading
 * does not depend on the written order.
 */
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    public class UserApplicationSettingsXmlSerializer : EntityXmlSerializer, IUserApplicationSettingsXmlSerializer
    {
        private readonly XName xElementName = XName.Get("UserApplicationSettings", Namespace);
        private readonly XName xDefaultTemplateTextVersionId = XName.Get("DefaultTemplateTextVersionId", Namespace);
        private readonly XName xDefaultTemplatePrintOperationId = XName.Get("DefaultTemplatePrintOperationId", Namespace);
        /// <summary>
        /// The field name leaves out "Default", but the XML name includes it; read and write both
        /// go through this field, so they always use the same name.
        /// </summary>
        private readonly XName xTemplateLanguageOptionId = XName.Get("DefaultTemplateLanguageOptionId", Namespace);
        private readonly XName xCultureId = XName.Get("CultureId", Namespace);
        private readonly XName xUserId = XName.Get("UserId", Namespace);
        private readonly XName xId = XName.Get("Id", Namespace);

        public override XName ElementName { get { return xElementName; } }

        public UserApplicationSettings ReadEntity(XElement element)
        {
            // Every child is required: a missing one makes its int cast throw
            // ArgumentNullException, and text that is not an integer throws FormatException.
            return new UserApplicationSettings
            {
                Id = (int)element.Element(xId),
                CultureId = (int)element.Element(xCultureId),
                UserId = (int)element.Element(xUserId),
                DefaultTemplateLanguageOptionId = (int)element.Element(xTemplateLanguageOptionId),
                DefaultTemplatePrintOperationId = (int)element.Element(xDefaultTemplatePrintOperationId),
                DefaultTemplateTextVersionId = (int)element.Element(xDefaultTemplateTextVersionId)
            };
        }

        public XElement WriteEntity(UserApplicationSettings entity)
        {
            var element = new XElement(xElementName);
            // The write order is id, culture, user, language, print operation, text version, which
            // differs from the field declaration order; readers that match by name are unaffected.
            element.Add(new XElement(xId, entity.Id));
            element.Add(new XElement(xCultureId, entity.CultureId));
            element.Add(new XElement(xUserId, entity.UserId));
            element.Add(new XElement(xTemplateLanguageOptionId, entity.DefaultTemplateLanguageOptionId));
            element.Add(new XElement(xDefaultTemplatePrintOperationId, entity.DefaultTemplatePrintOperationId));
            element.Add(new XElement(xDefaultTemplateTextVersionId, entity.DefaultTemplateTextVersionId));

            return element;
        }
    }
}
