/*
 * Provides the abstract base for the connection states that a communication context switches
 * between. It keeps the context and reads the stream from it on every access. It also offers the
 * shared exchange: SendInternal writes one command as a CommunicationFrame and reads the reply
 * from that same frame through ReceiveInternal. ReceiveInternal turns the received frame into the
 * requested response type. Both methods return null instead of throwing when the frame reports
 * failure, so callers must check the result.
 */
using NLog;
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;
using GalleTec.Utility.Logging;
using System;
using System.IO;

namespace GalleTec.Protocols.SepProtocol.Core.States
{
    internal abstract class DeviceCommunicationState
    {
        #region Private Fields

        private static readonly Logger Logger = LogHelper.GetLogger<DeviceCommunicationState>();

        #endregion Private Fields

        #region Protected Constructors

        protected DeviceCommunicationState(IDeviceCommunicationContext context)
        {
            // Every state needs a context for its stream and for state switches, so null is
            // rejected at once.
            if (context == null)
                throw new ArgumentNullException("context");

            Context = context;
        }

        #endregion Protected Constructors

        #region Public Properties

        public IDeviceCommunicationContext Context { get; private set; }

        /// <summary>
        /// The stream is read from the context on each access, so a stream replaced on the context
        /// is used without rebuilding the state.
        /// </summary>
        public Stream Stream
        {
            get { return Context.Stream; }
        }

        #endregion Public Properties

        #region Public Methods

        public abstract void Connect();

        public abstract void Disconnect(bool sentEOT);

        /// <summary>
        /// The new() constraint lets ReceiveInternal create the response object before filling in
        /// its fields.
        /// </summary>
        public abstract TResponse Receive<TResponse>() where TResponse : DeviceResponse, new();

        public abstract TResponse Send<TResponse>(DeviceCommand command) where TResponse : DeviceResponse, new();

        #endregion Public Methods

        #region Protected Methods

        protected TResponse ReceiveInternal<TResponse>(CommunicationFrame frame) where TResponse : DeviceResponse, new()
        {
            TResponse result = null;
            UInt16 source;
            byte response;
            byte[] data;

            // Source, response byte and payload are copied to a new object only when the frame
            // reports success; otherwise the method returns null.
            if (frame.Receive(out source, out response, out data))
            {
                result = new TResponse();
                result.Source = source;
                result.Response = response;
                result.Data = data;
            }

            return result;
        }

        protected TResponse SendInternal<TResponse>(DeviceCommand command) where TResponse : DeviceResponse, new()
        {
            // A null command is rejected before anything is logged or written to the stream.
            if (command == null)
                throw new ArgumentNullException("command");

            Logger.Debug("Sending {0}: {1}", command.CommandCode, command);

            TResponse result = null;

            var frame = new CommunicationFrame(Stream);
            // If Send reports failure, no read is attempted and the result stays null.
            if (frame.Send(command.Target, command.Command, command.Data))
            {
                // The reply is read through the same frame object that sent the command.
                result = ReceiveInternal<TResponse>(frame);
            }

            // A missing response is logged as a warning and not thrown, so the null goes back to
            // the caller.
            if (result != null)
                Logger.Debug("Received {0}: {1}", result.ResponseCode, result);
            else
                Logger.Warn("Received no response");

            return result;
        }

        #endregion Protected Methods
    }
}
