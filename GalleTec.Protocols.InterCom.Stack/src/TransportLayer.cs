using System;
using System.Threading;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Net.Transport;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.InterCom.Stack
{
    /// <summary>
    /// Stop-and-wait transport: one PDU at a time waits for its acknowledgement and is sent again
    /// after each AckTimeout until the retries are used up; PduSent then reports the outcome.
    /// An acknowledgement is a PDU that holds only the transport header of the PDU it confirms
    /// (frame counter, direction and port) and goes back to its source.
    /// </summary>
    public class TransportLayer : ITransportLayer, ITransportLayerStatistics
    {
        private static readonly Logger Logger = LogHelper.GetLogger<TransportLayer>();

        private readonly INetworkLayer networkLayer;
        private readonly object locker = new object();
        private readonly object sendLocker = new object();

        private PacketBuffer pending;
        private NetworkAddress pendingDestination;
        private int pendingRetries;
        private int transmission;
        private Timer ackTimer;

        public TransportLayer(INetworkLayer networkLayer)
        {
            this.networkLayer = networkLayer;
            AckTimeout = TimeSpan.FromMilliseconds(500);
            this.networkLayer.PduReceived += NetworkLayerOnPduReceived;
        }

        public event EventHandler<DataEventArgs<bool>> PduSent;
        public event EventHandler<DataEventArgs<PacketBuffer>> PduReceived;

        public TimeSpan AckTimeout { get; set; }

        public int PdusSent { get; private set; }
        public int PdusReceived { get; private set; }
        public int BadAcks { get; private set; }
        public int PduRetries { get; private set; }
        public int PdusFailed { get; private set; }

        public void Start()
        {
            networkLayer.Start();
        }

        /// <summary>
        /// A PDU still waiting for its acknowledgement is dropped without a PduSent.
        /// </summary>
        public void Stop()
        {
            lock (locker)
                ClearPending();

            networkLayer.Stop();
        }

        /// <summary>
        /// Only one PDU may wait for its acknowledgement; the caller queues the others until
        /// PduSent.
        /// </summary>
        public void SendPdu(PacketBuffer buffer, int retryCount)
        {
            int current;
            lock (locker)
            {
                if (pending != null)
                    throw new InvalidOperationException("A PDU is still waiting for its acknowledgement");

                pending = buffer;
                pendingDestination = buffer.Destination;
                pendingRetries = retryCount;
                PdusSent++;
                current = ArmTimer();
            }

            Transmit(buffer, current);
        }

        public ITransportLayerStatistics GetStatistics()
        {
            return this;
        }

        public void Dispose()
        {
            networkLayer.PduReceived -= NetworkLayerOnPduReceived;
            lock (locker)
                ClearPending();
        }

        protected virtual void RaisePduSent(DataEventArgs<bool> e)
        {
            var handler = PduSent;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void RaisePduReceived(DataEventArgs<PacketBuffer> e)
        {
            var handler = PduReceived;
            if (handler != null)
                handler(this, e);
        }

        // Called under locker: a new transmission number makes earlier timers void.
        private int ArmTimer()
        {
            if (ackTimer != null)
                ackTimer.Dispose();

            var current = ++transmission;
            ackTimer = new Timer(OnAckTimeout, current, AckTimeout, Timeout.InfiniteTimeSpan);
            return current;
        }

        // Called under locker.
        private void ClearPending()
        {
            pending = null;
            transmission++;
            if (ackTimer != null)
            {
                ackTimer.Dispose();
                ackTimer = null;
            }
        }

        private void Transmit(PacketBuffer buffer, int current)
        {
            lock (sendLocker)
            {
                // The acknowledgement may have come in while waiting for the line.
                if (current != transmission)
                    return;

                networkLayer.SendPdu(buffer);
            }
        }

        private void OnAckTimeout(object state)
        {
            PacketBuffer resend;
            int current;
            lock (locker)
            {
                if ((int)state != transmission || pending == null)
                    return;

                if (pendingRetries <= 0)
                {
                    PdusFailed++;
                    Logger.Warn("No acknowledgement from {0}, giving up", pendingDestination);
                    ClearPending();
                    resend = null;
                    current = 0;
                }
                else
                {
                    pendingRetries--;
                    PduRetries++;
                    Logger.Debug("No acknowledgement from {0}, sending again", pendingDestination);
                    resend = pending;
                    current = ArmTimer();
                }
            }

            if (resend == null)
                RaisePduSent(new DataEventArgs<bool>(false));
            else
                Transmit(resend, current);
        }

        private void NetworkLayerOnPduReceived(object sender, DataEventArgs<PacketBuffer> e)
        {
            var pdu = e.Data;

            if (pdu.TrpDataLength <= PacketBuffer.TrpHeaderLength)
            {
                HandleAck(pdu);
                return;
            }

            PdusReceived++;

            // Acknowledged before it is handed on, so the sender's timer doesn't run out while the
            // PDU is handled; a PDU sent again is acknowledged again and the session layer drops it.
            var ack = new PacketBuffer
            {
                TrpDataLength = PacketBuffer.TrpHeaderLength,
                Destination = pdu.Source,
                Direction = pdu.Direction,
                Port = pdu.Port,
                FrameCounter = pdu.FrameCounter,
            };
            lock (sendLocker)
                networkLayer.SendPdu(ack);

            RaisePduReceived(e);
        }

        private void HandleAck(PacketBuffer ack)
        {
            lock (locker)
            {
                if (pending == null ||
                    !ack.Source.Equals(pendingDestination) ||
                    ack.FrameCounter != pending.FrameCounter ||
                    ack.Port != pending.Port ||
                    ack.Direction != pending.Direction)
                {
                    BadAcks++;
                    Logger.Debug("Got unexpected acknowledgement from {0}", ack.Source);
                    return;
                }

                ClearPending();
            }

            RaisePduSent(new DataEventArgs<bool>(true));
        }
    }
}
