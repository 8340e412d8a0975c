using System;
using System.ServiceModel;
using System.Reflection;

namespace ObroRio.DdcpService.Common
{
	public static class DdcpServiceInfo
	{
		public static readonly string Name = "DdcpService";
		public static readonly string BaseUri = "net.pipe://localhost/Sea/";
		public static readonly EndpointAddress Endpoint = new EndpointAddress(BaseUri + Name);
		/// <summary>
		/// Read from this shared assembly, so both sides report the same version.
		/// </summary>
		public static readonly string ServiceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
	}
}
