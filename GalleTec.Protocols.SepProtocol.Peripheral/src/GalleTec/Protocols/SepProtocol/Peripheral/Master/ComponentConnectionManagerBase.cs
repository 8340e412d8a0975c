using System;
using System.Threading.Tasks;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Commands;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// A connection to a component at the address the settings give; the subclass names the port,
    /// the encryption and how replies are read.
    /// </summary>
    public abstract class ComponentConnectionManagerBase<TResponseBase, TCommandBase, TSettings>
        : ConnectionManagerBase<TCommandBase, TResponseBase>, IComponentConnectionManager<TResponseBase, TCommandBase, TSettings>
        where TResponseBase : class
        where TCommandBase : DeviceCommandBase
        where TSettings : ComponentConnectionSettings
    {
        protected ComponentConnectionManagerBase(IInterComService interCom)
            : base(interCom)
        {
        }

        /// <summary>
        /// Raised when the connection closes before it was ever open.
        /// </summary>
        public event EventHandler ConnectFailed;

        /// <summary>
        /// Through this interface a connection that can't be opened is reported as Disconnected.
        /// </summary>
        event EventHandler IComponentConnectionManager<TResponseBase, TCommandBase, TSettings>.Disconnected
        {
            add
            {
                Disconnected += value;
                ConnectFailed += value;
            }
            remove
            {
                Disconnected -= value;
                ConnectFailed -= value;
            }
        }

        protected abstract InterComPort Port { get; }

        public void Connect(TSettings settings)
        {
            Connect(settings.address, Port, CreateEncryptionSettings(settings));
        }

        public new void Disconnect()
        {
            base.Disconnect();
        }

        /// <summary>
        /// Returns once the connection is asked for; the events tell how it ends.
        /// </summary>
        public Task ConnectAsync(TSettings settings)
        {
            Connect(settings);
            return Task.CompletedTask;
        }

        public Task DisconnectAsync()
        {
            Disconnect();
            return Task.CompletedTask;
        }

        protected abstract EncryptionSettings CreateEncryptionSettings(TSettings settings);

        protected override ArraySegment<byte> SerializeCommand(TCommandBase command)
        {
            return new ArraySegment<byte>(command.Save().GetBinaryData());
        }

        protected override void ConnectionOnDisconnected(object sender, EventArgs eventArgs)
        {
            if (!IsConnected)
            {
                ConnectFailed?.Invoke(this, EventArgs.Empty);
            }

            base.ConnectionOnDisconnected(sender, eventArgs);
        }
    }
}
