using ObroRio.EasyAccess.Data.Model.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Logging
{
    /// <summary>
    /// Serializer for log entries.
    /// </summary>
    public interface ILogEntryXmlSerializer : IMainEntityXmlSerializer<LogEntry>
    {
    }
}
