using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Reflection;

namespace ObroRio.DdcpService.Common
{
	public static class DdcpServiceInfo
	{
		public static readonly string Name = "DdcpService";
		/// <summary>
		/// The program's setting DdcpServiceBaseUri replaces the named-pipe address, e.g. with a
		/// net.tcp address where named pipes carry no duplex session.
		/// </summary>
		public static readonly string BaseUri = ConfigurationManager.AppSettings["DdcpServiceBaseUri"] ?? "net.pipe://localhost/Sea/";
		public static readonly EndpointAddress Endpoint = new EndpointAddress(BaseUri + Name);
		/// <summary>
		/// Read from this shared assembly, so both sides report the same version.
		/// </summary>
		public static readonly string ServiceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

		/// <summary>The binding for BaseUri's scheme, without security, as the service and its client use it.</summary>
		public static Binding CreateBinding()
		{
			return new Uri(BaseUri).Scheme == Uri.UriSchemeNetTcp
				? new NetTcpBinding(SecurityMode.None)
				: (Binding)new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
		}
	}
}
