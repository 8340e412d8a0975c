/*
 * Serial-port InterCom service whose network address is chosen at random once, when the type is
 * first used, and shared by every instance.
 */
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Service;
using System;

namespace ObroRio.OssAccess.InterCom.Serial
{
	public class InterComSerialService : InterComServiceBase
	{
		private static readonly NetworkAddress MyAddress = new NetworkAddress((uint)new Random().Next());

		public InterComSerialService(string comPort) : base(MyAddress, "OssAccess", new SerialPortPhysicalLayer(comPort))
		{
		}
	}
}
