/*
 * Receives one operation's reports: a begin with parameters, success or failure notices, delete
 * totals and final totals, a full-job flag, and warning and trace messages with format parameters.
 */
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public interface IOperationRegister
    {
        void OnBegin(params object[] parameters);

        void SetFullJobRequired();

        void OnFailure(Exception ex);

        void OnSuccess();

        void OnDeleteComplete(int succeedCount, int failedCount);

        void OnEnd(int succeedCount, int failedCount);

        void Warn(string msg, params object[] parameters);

        void Trace(string msg, params object[] parameters);
    }
}
