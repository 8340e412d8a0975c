namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Reads the network settings of the unit; the answer is a
    /// <see cref="CommandResponses.Vnt.NetworkParametersResponse"/>.
    /// </summary>
    public class RequestVntNetworkParameters : VntCommand
    {
        public RequestVntNetworkParameters() : base("ARN")
        {
        }
    }
}
