/*
 * Handles device traffic once a connection exists. On construction it marks the context as
 * connected. It forwards each command through the shared send-and-receive logic of
 * DeviceCommunicationState. It hands control to a DisconnectedState either when asked to
 * disconnect or after a successful software-update command whose payload begins with 0x00 0x01.
 * The switch replaces the context's CurrentState instead of changing this object, so later calls
 * reach the new state.
 */
using NLog;
using GalleTec.Protocols.SepProtocol.Core.Framing;
using GalleTec.Protocols.SepProtocol.Core.Telegrams;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.SepProtocol.Core.States
{
    internal sealed class ConnectedState : DeviceCommunicationState
    {
        #region Private Fields

        /// <summary>
        /// The logger is named after the base state type, so its entries share a name with the base
        /// class's log output.
        /// </summary>
        private static readonly Logger Logger = LogHelper.GetLogger<DeviceCommunicationState>();

        #endregion Private Fields

        #region Public Constructors

        public ConnectedState(IDeviceCommunicationContext context)
            : base(context)
        {
            // Stream.ReadTimeout is in milliseconds, so each read waits up to 25 seconds.
            Stream.ReadTimeout = 25000;
            Context.Status = DeviceCommunicationStatus.Connected;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Calling Connect while already connected has no effect.
        /// </summary>
        public override void Connect()
        {
            // do nothing
        }

        public override void Disconnect(bool sendEOT)
        {
            Logger.Debug("Disconnecting(EOT={0})", sendEOT);
            // only send the EOT command if requested.
            if (sendEOT)
                this.SendInternal<DeviceResponse>(new EotCommand());

            // The state switches only if sending EOT did not throw; the EOT response itself is
            // ignored.
            Context.CurrentState = new DisconnectedState(Context);
            Logger.Debug("Disconnected");
        }

        public override TResponse Send<TResponse>(DeviceCommand command)
        {
            var result = SendInternal<TResponse>(command);
            // A null result means no response arrived, and in that case the state stays connected.
            if (result != null && command.CommandCode == DeviceCommandResponseCode.UpdateSoftware && result.HasSucceeded)
            {
                if (command.Data.Length >= 2
                    && command.Data[0] == 0x00
                    && command.Data[1] == 0x01)
                {
                    Context.CurrentState = new DisconnectedState(Context);
                }
            }

            return result;
        }

        public override TResponse Receive<TResponse>()
        {
            // A fresh frame on the shared stream reads one response; the result is null if the
            // frame reports failure.
            CommunicationFrame frame = new CommunicationFrame(Stream);
            return this.ReceiveInternal<TResponse>(frame);
        }

        #endregion Public Methods
    }
}
