using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    /// <summary>
    /// Serializer for the application settings (backup notification).
    /// </summary>
    public interface IApplicationSettingsXmlSerializer : IMainEntityXmlSerializer<ApplicationSettings>
    {
    }
}
