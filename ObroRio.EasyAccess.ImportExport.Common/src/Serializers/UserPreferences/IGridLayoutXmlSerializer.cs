using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    /// <summary>
    /// Serializer for saved grid layouts.
    /// </summary>
    public interface IGridLayoutXmlSerializer : IMainEntityXmlSerializer<GridLayout>
    {
    }
}
