namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Answers an event message by its sequence number, acknowledging it and asking for the next.
    /// </summary>
    public class RequestVntEventMessage : VntCommand
    {
        public RequestVntEventMessage(int sequenceNumber, bool acknowledged) : base("ESI", sequenceNumber, acknowledged)
        {
        }
    }
}
