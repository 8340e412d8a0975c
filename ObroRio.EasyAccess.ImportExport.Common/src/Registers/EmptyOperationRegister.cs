/*
 * Implements every IOperationRegister member as a no-op, so begin, success, failure, delete and
 * end notifications, warnings and traces are all accepted and discarded, and no state is kept.
 */
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class EmptyOperationRegister : IOperationRegister
    {
        public void OnBegin(params object[] parameters)
        {
        }

        /// <summary>
        /// No statistics flag exists here, so a full-job request is dropped.
        /// </summary>
        public void SetFullJobRequired()
        {
        }

        public void OnSuccess()
        {
        }

        public void OnDeleteComplete(int succeedCount, int failedCount)
        {
        }

        public void OnFailure(Exception ex)
        {
        }

        public void OnEnd(int succeedCount, int failedCount)
        {
        }

        public void Warn(string msg, params object[] parameters)
        {
        }

        public void Trace(string msg, params object[] parameters)
        {
        }
    }
}
