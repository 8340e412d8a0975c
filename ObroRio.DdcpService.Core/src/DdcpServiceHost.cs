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
            // Endpoint with security mode None at BaseUri plus the service name: a named pipe,
            // reachable only by processes on the same machine, unless the settings give another address.
            AddServiceEndpoint(typeof(IDdcpService), DdcpServiceInfo.CreateBinding(),
                DdcpServiceInfo.Name);
        }
    }
}
