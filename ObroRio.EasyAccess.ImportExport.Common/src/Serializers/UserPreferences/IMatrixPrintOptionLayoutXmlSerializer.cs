using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences
{
    /// <summary>
    /// Serializer for saved matrix print option layouts.
    /// </summary>
    public interface IMatrixPrintOptionLayoutXmlSerializer : IMainEntityXmlSerializer<MatrixPrintOptionLayout>
    {
    }
}
