/*
 * Logging contract for export code, with formatted error and info messages.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public interface IExportLogger
    {
        void Error(string msg, params object[] parameters);

        void Info(string msg, params object[] parameters);
    }
}
