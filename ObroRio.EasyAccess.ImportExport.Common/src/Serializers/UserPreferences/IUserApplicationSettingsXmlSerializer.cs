using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    /// <summary>
    /// Serializer for the application settings of a user.
    /// </summary>
    public interface IUserApplicationSettingsXmlSerializer : IMainEntityXmlSerializer<UserApplicationSettings>
    {
    }
}
