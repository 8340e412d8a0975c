/*
 * State shared between the communication states: status, the current state and the stream they
 * use.
 */
using System.IO;

namespace GalleTec.Protocols.SepProtocol.Core.States
{
	internal interface IDeviceCommunicationContext
	{
		DeviceCommunicationStatus Status
		{
			get;
			set;
		}

		DeviceCommunicationState CurrentState
		{
			get;
			set;
		}

		Stream Stream
		{
			get;
		}
	}
}
