namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Asks the unit at the address to send its stored events as event messages.
    /// </summary>
    public class TransferEvents : VntCommand
    {
        public TransferEvents(string address) : base("ETR", address)
        {
        }
    }
}
