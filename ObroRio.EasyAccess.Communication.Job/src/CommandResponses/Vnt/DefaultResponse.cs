/*
 * Fallback reply for unrecognized operation names; it parses only the leading error code.
 */
namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class DefaultResponse : VntCommandResponse
    {
        public DefaultResponse(string operationName, string dataString)
            : base(operationName, dataString) { }
    }
}
