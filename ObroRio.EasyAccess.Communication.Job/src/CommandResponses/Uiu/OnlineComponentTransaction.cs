/*
 * Wraps a raw byte array as one transaction record, keeping the same array reference that was
 * passed in.
 */
namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class OnlineComponentTransaction
    {
        public OnlineComponentTransaction(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; private set; }
    }
}
