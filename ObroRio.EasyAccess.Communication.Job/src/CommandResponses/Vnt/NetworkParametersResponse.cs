/*
 * Decodes a network parameters reply: after the error code come a host name and three dotted
 * addresses (IP, subnet mask and gateway), in that order.
 */
using System.Net;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt
{
    public class NetworkParametersResponse : VntCommandResponse
    {
        public NetworkParametersResponse(string operationName, string dataString)
            : base(operationName, dataString) { }

        public string HostName { get; private set; }

        public IPAddress IpAddress { get; private set; }

        public IPAddress SubnetMask { get; private set; }

        public IPAddress Gateway { get; private set; }

        protected override void ParseData()
        {
            // The host name is the raw text up to the next comma or '#'; quotes are not removed.
            HostName = ReadChars();
            IpAddress = ReadAddress();
            SubnetMask = ReadAddress();
            Gateway = ReadAddress();
        }
    }
}
