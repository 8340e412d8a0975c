namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Reads the software versions of the unit; the answer is a
    /// <see cref="CommandResponses.Vnt.SoftwareVersionResponse"/>.
    /// </summary>
    public class RequestVntSoftwareVersion : VntCommand
    {
        public RequestVntSoftwareVersion() : base("ARV")
        {
        }
    }
}
