using System.IO;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;

namespace GalleTec.Protocols.SepProtocol.Core.States
{
	/// <summary>
	///     Base class for all communication states
	/// </summary>
	internal abstract class DeviceCommunicationState
	{
		/// <summary>
		///     Backlink to the device communication context
		/// </summary>
		protected IDeviceCommunicationContext Context
		{
			// Set once at construction; states switch by assigning the context's CurrentState.
			get;
		}

		/// <summary>
		///     The stream that is used as means of communication
		/// </summary>
		public Stream Stream => Context.Stream;

		/// <summary>
		///     Initializes a new instance of the <see cref="DeviceCommunicationState" /> class
		/// </summary>
		/// <param name="context">the device communication back link</param>
		protected DeviceCommunicationState(IDeviceCommunicationContext context)
		{
			Context = context;
		}

		/// <summary>
		///     Connect this instance
		/// </summary>
		public virtual void Connect()
		{
		}

		/// <summary>
		///     Disconnect this instance
		/// </summary>
		/// <param name="sendEOT">
		///     If set to <c>true</c> disconnect by sending an EOT. If set to <c>false</c> disconnect by closing
		///     the underlying stream
		/// </param>
		public virtual void Disconnect(bool sendEOT)
		{
		}

		/// <summary>
		///     Sends the specified command and receives the response
		/// </summary>
		/// <param name="command">the device command</param>
		/// <typeparam name="TResponse">the type of the response</typeparam>
		/// <returns>the device response</returns>
		public virtual TResponse Send<TResponse>(DeviceCommand command) where TResponse : DeviceResponse, new()
		{
			// The base returns null; each state overrides to allow or reject sending.
			return default(TResponse);
		}

		/// <summary>
		///     Receives a response
		/// </summary>
		/// <typeparam name="TResponse">the type of the response</typeparam>
		/// <returns>the device response</returns>
		public virtual TResponse Receive<TResponse>() where TResponse : DeviceResponse, new()
		{
			// The base returns null; states that cannot receive throw instead.
			return default(TResponse);
		}
	}
}
