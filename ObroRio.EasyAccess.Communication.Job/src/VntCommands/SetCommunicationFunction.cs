namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Job: switch the communication function of a medium.
    /// </summary>
    public class SetCommunicationFunction : VntCommand
    {
        public SetCommunicationFunction(int mediumCode, int jobNumber, bool communication)
            : base("MCF", mediumCode, jobNumber, communication)
        {
        }
    }
}
