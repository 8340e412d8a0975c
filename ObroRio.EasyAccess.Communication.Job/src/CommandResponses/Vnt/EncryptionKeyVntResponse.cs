/*
 * Represents the reply to an encryption-key operation. It adds no fields and no ParseData override
 * of its own, and passes false as the base class's third argument.
 */
namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class EncryptionKeyVntResponse : VntCommandResponse
    {
        public EncryptionKeyVntResponse(string operationName, string dataString):
            base(operationName, dataString, false)
        {

        }

    }
}
