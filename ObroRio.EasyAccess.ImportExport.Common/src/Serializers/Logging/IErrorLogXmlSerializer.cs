using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Logging
{
    /// <summary>
    /// Serializer for error log entries.
    /// </summary>
    public interface IErrorLogXmlSerializer : IMainEntityXmlSerializer<ErrorLog>
    {
    }
}
