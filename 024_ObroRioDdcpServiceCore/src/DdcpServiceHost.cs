using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ObroRio.DdcpService.Common;

namespace ObroRio.DdcpService.Core
{
    public class DdcpServiceHost : ServiceHost
    {
        public DdcpServiceHost()
            : base(
                typeof(DdcpServiceImpl),
                new Uri(DdcpServiceInfo.BaseUri))
        {
            // Named-pipe endpoint with security mode None, reachable only by processes on the same
            // machine, at BaseUri plus the service name.
            AddServiceEndpoint(typeof(IDdcpService), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
                DdcpServiceInfo.Name);
        }
    }
}
