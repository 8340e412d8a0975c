/*
 * Keep-alive reply built without error code parsing; its payload is not read, so ErrorCode keeps
 * its default value.
 */
namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class KeepAliveResponse : VntCommandResponse
    {
        public KeepAliveResponse(string operationName, string dataString)
            : base(operationName, dataString, false) { }
    }
}
