/*
 * Contract for a device link: exposes Status and raises StatusChanged with a
 * DeviceCommunicationStatus, connects, disconnects, and sends a DeviceCommand to get a typed
 * DeviceResponse back.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;
using GalleTec.Utility.Core;

namespace GalleTec.Protocols.SepProtocol.Core
{
	public interface IDeviceCommunication : IDisposable
	{
		DeviceCommunicationStatus Status
		{
			get;
		}

		event EventHandler<DataEventArgs<DeviceCommunicationStatus>> StatusChanged;

		void Connect();

		void Disconnect(bool sendEOT);

		TResponse Send<TResponse>(DeviceCommand command) where TResponse : DeviceResponse, new();
	}
}
