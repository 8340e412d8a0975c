/*
 * Reads the BackupNotification element into an ApplicationSettings object; writing is not
 * supported, so this serializer only imports.
 */
using System;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    public class ApplicationSettingsXmlSerializer : EntityXmlSerializer, IApplicationSettingsXmlSerializer
    {
        private readonly XName xElementName = XName.Get("BackupNotification", Namespace);
        private readonly XName xLastBackupDateTime = XName.Get("LastBackupDateTime", Namespace);
        private readonly XName xNumberOfDays = XName.Get("NumberOfDays", Namespace);
        private readonly XName xId = XName.Get("Id", Namespace);

        public override XName ElementName { get { return xElementName; } }

        public ApplicationSettings ReadEntity(XElement element)
        {
            var applicationSettings = new ApplicationSettings();

            // Each explicit cast throws ArgumentNullException if its child element is missing, and
            // FormatException if the text does not parse as the target type.
            applicationSettings.Id = (int)element.Element(xId);
            applicationSettings.LastBackupDateTime = (DateTime)element.Element(xLastBackupDateTime);
            applicationSettings.NumberOfDays = (int)element.Element(xNumberOfDays);

            // A stored NumberOfDays of 0 is replaced by -7; any other value, such as 14, is kept
            // as read.
            if (applicationSettings.NumberOfDays == 0)
            {
                applicationSettings.NumberOfDays = -7;
            }
            return applicationSettings;
        }

        /// <summary>
        /// Always throws NotSupportedException, whatever entity is passed, so application settings
        /// cannot be exported through this serializer.
        /// </summary>
        public XElement WriteEntity(ApplicationSettings entity)
        {
            throw new NotSupportedException("Can't write this entity");
        }
    }
}
