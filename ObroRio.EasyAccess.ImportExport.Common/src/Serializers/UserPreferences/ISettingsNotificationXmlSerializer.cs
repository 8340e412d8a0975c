using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    /// <summary>
    /// Serializer for the notification settings of a user.
    /// </summary>
    public interface ISettingsNotificationXmlSerializer : IMainEntityXmlSerializer<SettingsNotification>
    {
    }
}
