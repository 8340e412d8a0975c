namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Reads the clock of the unit; the answer is a <see cref="CommandResponses.Vnt.GetVntTimeResponse"/>.
    /// </summary>
    public class GetVntTime : VntCommand
    {
        public GetVntTime() : base("ATD?")
        {
        }
    }
}
