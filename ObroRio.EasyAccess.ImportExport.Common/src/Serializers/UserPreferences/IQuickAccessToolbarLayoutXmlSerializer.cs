using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    /// <summary>
    /// Serializer for saved quick access toolbar layouts.
    /// </summary>
    public interface IQuickAccessToolbarLayoutXmlSerializer : IMainEntityXmlSerializer<QuickAccessToolbarLayout>
    {
    }
}
