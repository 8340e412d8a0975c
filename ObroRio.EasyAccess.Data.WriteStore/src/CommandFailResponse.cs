/*
 * Carries a failed command's request id along with the exception caught while handling it, so
 * callers can tell failure from success.
 */
using System;
namespace ObroRio.EasyAccess.Data.WriteStore
{
    public class CommandFailResponse
        : IResponse
    {
        public CommandFailResponse(Guid requestId, Exception exception)
        {
            RequestId = requestId;
            Exception = exception;
        }

        public Guid RequestId { get; private set; }
        public Exception Exception { get; private set; }
    }
}
