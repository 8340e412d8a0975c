/*
 * Start subscribes to discovery completions and runs a one-second discovery. Each empty result
 * starts another round, until a node answers or Dispose sets the disposed flag; the first node
 * that answers is connected on the peripheral protocol port with AES/Grain-128. Commands go out as
 * the bytes of their Save output, and responses are built by the response factory from a copy of
 * the received segment. A received packet whose first byte the indication factory knows as an
 * indication code becomes an indication on IndicationReceived and never reaches the base receive
 * handling.
 */
using System;
using System.Linq;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Presentation;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Indications;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using GalleTec.Utility.Core;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// Finds the peripheral on the InterCom link by discovery and opens the peripheral protocol
    /// port on it. Replies complete the pending request; indications are raised as events.
    /// </summary>
    public class PeripheralConnectionManager : ConnectionManagerBase<PeripheralCommandBase, PeripheralResponseBase>, IPeripheralConnectionManager
    {
        /// <summary>
        /// Each discovery round waits one second, so with no peripheral present a new round starts
        /// about once a second.
        /// </summary>
        private static readonly TimeSpan DiscoveryTimeout = TimeSpan.FromSeconds(1);

        private readonly PeripheralResponseFactory responseFactory = new PeripheralResponseFactory();
        private readonly PeripheralIndicationFactory indicationFactory = new PeripheralIndicationFactory();
        /// <summary>
        /// Keeps a second Start from subscribing the discovery handler twice and running a parallel
        /// discovery loop.
        /// </summary>
        private bool started;
        /// <summary>
        /// Once set, stops a discovery result that comes in late from restarting discovery or
        /// connecting.
        /// </summary>
        private bool disposed;

        public PeripheralConnectionManager(IInterComService interCom)
            : base(interCom)
        {
        }

        public event EventHandler<DataEventArgs<PeripheralIndicationBase>> IndicationReceived;

        /// <summary>
        /// Discovery repeats until a node answers or the manager is disposed; the first node that
        /// answers is taken as the peripheral.
        /// </summary>
        public void Start()
        {
            if (started)
            {
                return;
            }

            started = true;
            // Subscribing before Discover ensures the handler is already in place when the first
            // round completes.
            InterCom.DiscoveryCompleted += InterComOnDiscoveryCompleted;
            InterCom.Discover(DiscoveryTimeout);
        }

        public void Dispose()
        {
            // Set first, so a discovery completion that races with Dispose returns at once instead
            // of connecting.
            disposed = true;
            InterCom.DiscoveryCompleted -= InterComOnDiscoveryCompleted;
            Disconnect();
        }

        protected override ArraySegment<byte> SerializeCommand(PeripheralCommandBase command)
        {
            return new ArraySegment<byte>(command.Save().GetBinaryData());
        }

        protected override TResponse DeserializeResponse<TResponse>(ArraySegment<byte> data)
        {
            return responseFactory.CreateResponse<TResponse>(data.ToArray());
        }

        protected override void ConnectionOnPacketReceived(object sender, PacketReceivedEventArgs e)
        {
            // An indication is no answer, so the request in flight keeps waiting for its response.
            if (e.Data.Count > 0 && indicationFactory.IsIndication((CommandCode)e.Data.Array[e.Data.Offset]))
            {
                // The whole packet, code byte included, is handed to the factory.
                var indication = indicationFactory.CreateIndication(e.Data.ToArray());
                Logger.Debug("Received {0}", indication);
                IndicationReceived?.Invoke(this, new DataEventArgs<PeripheralIndicationBase>(indication));
                return;
            }

            // Everything else, including an empty packet, goes to the base handling as a possible
            // response.
            base.ConnectionOnPacketReceived(sender, e);
        }

        private void InterComOnDiscoveryCompleted(object sender, DataEventArgs<DiscoveryResponse[]> e)
        {
            if (disposed)
            {
                return;
            }

            // Only the first node that answers is used; any others in the same result are ignored.
            var peripheral = e.Data.FirstOrDefault();
            if (peripheral == null)
            {
                // Nothing answered, so another round starts; this repeats with no limit until a
                // node answers or Dispose runs.
                InterCom.Discover(DiscoveryTimeout);
                return;
            }

            // Unsubscribed before connecting, so later discovery results don't start a second
            // connection.
            InterCom.DiscoveryCompleted -= InterComOnDiscoveryCompleted;
            Logger.Info("Connecting to peripheral {0} ({1})", peripheral.Address, peripheral.Firmware);
            Connect(peripheral.Address, InterComPort.PeripheralProtocol, EncryptionSettings.AesGrain128);
        }
    }
}
