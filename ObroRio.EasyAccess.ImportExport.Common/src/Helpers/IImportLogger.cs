/*
 * Logging contract for import code, with formatted error, info and trace messages, plus an Error
 * overload that also takes the exception.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    using System;

    public interface IImportLogger
    {
        void Error(string msg, params object[] parameters);

        void Error(Exception ex, string msg, params object[] parameters);

        void Info(string msg, params object[] parameters);

        void Trace(string msg, params object[] parameters);
    }
}
