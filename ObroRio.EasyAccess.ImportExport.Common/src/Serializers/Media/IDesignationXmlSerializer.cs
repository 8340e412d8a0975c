using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    /// <summary>
    /// Serializer for medium designations (labels).
    /// </summary>
    public interface IDesignationXmlSerializer : IMainEntityXmlSerializer<Designation>
    {
    }
}
