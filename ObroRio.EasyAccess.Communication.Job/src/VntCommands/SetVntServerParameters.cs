using System.Net;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Tells the unit the address and the data port it connects back to.
    /// </summary>
    public class SetVntServerParameters : VntCommand
    {
        public SetVntServerParameters(IPAddress address, int port) : base("ASP", address.MapToIPv4(), port)
        {
        }
    }
}
