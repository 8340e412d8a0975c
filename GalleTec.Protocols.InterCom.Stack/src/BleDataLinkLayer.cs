/*
 * Frames outgoing packets with an in-place COBS-style encoding and a trailing zero delimiter, and
 * rebuilds incoming packets from byte chunks delivered by the physical layer. On send, SendPacket
 * encodes a buffer once, writes the delimiter and hands it to SendBytes, which backs off at random
 * while the medium is occupied. On receive, the BytesReceived handler attached in the constructor
 * collects chunks until a zero byte appears, then decodes them into a new PacketBuffer and raises
 * PacketReceived. Counters are updated on both paths and exposed through the statistics interface,
 * and Dispose detaches the handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Net.Physical;
using GalleTec.Utility.Logging;


namespace GalleTec.Protocols.InterCom.Stack
{
    public class BleDataLinkLayer : IDataLinkLayer, IDataLinkLayerStatistics
    {
        private static readonly Logger Logger = LogHelper.GetLogger<BleDataLinkLayer>();

        private readonly IBlePhysicalLayer _physicalLayer;
        private readonly Random _random = new Random();
        private long _totalWaitTime;
        private readonly ThroughputCalculator _rxThroughputCalc = new ThroughputCalculator();
        private readonly ThroughputCalculator _txThroughputCalc = new ThroughputCalculator();
        /// <summary>
        /// Collects received chunks until a zero delimiter arrives; cleared after each delivered or
        /// dropped frame.
        /// </summary>
        private List<byte> receiveBuffer;

        public BleDataLinkLayer(IBlePhysicalLayer physicalLayer)
        {
            _physicalLayer = physicalLayer;
            _physicalLayer.BytesReceived += PhysicalLayerOnBytesReceived;

            receiveBuffer = new List<byte>();
        }

        public event EventHandler<DataEventArgs<PacketBuffer>> PacketReceived;

        public IDataLinkLayerStatistics GetStatistics() => this;

        public int PacketsSent { get; private set; }
        public int PacketsReceived { get; private set; }
        public int CrcErrors { get; private set; }
        public int BadPackets { get; private set; }
        public int AvgWaitTime
        {
            get
            {
                // Total wait is summed over every backoff sleep, so this is the mean backoff per
                // sent packet, in milliseconds.
                return PacketsSent == 0 ? 0 : (int)(_totalWaitTime / PacketsSent);
            }
        }

        public int MaxWaitTime { get; private set; }

        public int RxThroughput => _rxThroughputCalc.Throughput;
        public int TxThroughput => _txThroughputCalc.Throughput;

        public void Start()
        {
            _physicalLayer.Start();
            
        }

        public void Stop()
        {
            _physicalLayer.Stop();
        }

        public void SendPacket(PacketBuffer buffer)
        {
            if (buffer.DllDataLength <= 2)
                throw new ArgumentException("Bad packet buffer");

            // IsCobsed keeps a resent buffer from being encoded twice, which would overwrite its
            // code bytes again.
            if(!buffer.IsCobsed)
            {
                CobsEncode(buffer);
                buffer.IsCobsed = true;
            }

            // Encoding leaves a code byte in the last position, so the frame delimiter must be
            // written after encoding.
            buffer.RawData[buffer.TotalLength - 1] = 0;

            Logger.Trace("Sending packet with {0} bytes data", buffer.TotalLength);

            SendBytes(buffer.RawData, 0, buffer.TotalLength);
        }

        public void Dispose()
        {
            _physicalLayer.BytesReceived -= PhysicalLayerOnBytesReceived;
        }

        private void SendBytes(byte[] data, int offset, int length)
        {
            _txThroughputCalc.AddBytes(length);

            // Each round sleeps a random 0 to slot-1 ms, with the slot doubling 2, 4, 8 and so on
            // until it reaches 32768, so a first wait is 0 or 1 ms.
            int csmaCaSlot = 2;
            while (_physicalLayer.IsOccupied)
            {
                var waitTime = _random.Next(csmaCaSlot);
                _totalWaitTime += waitTime;
                MaxWaitTime = Math.Max(MaxWaitTime, waitTime);

                Thread.Sleep(waitTime);

                if (csmaCaSlot < 32768)
                    csmaCaSlot <<= 1; // exponential increase
            }

            _physicalLayer.SendBytes(data, offset, length);
            PacketsSent++;
        }

        protected virtual void RaisePacketReceived(DataEventArgs<PacketBuffer> e)
        {
            PacketReceived?.Invoke(this, e);
        }

        private void HandleReceivedPacket(PacketBuffer packet)
        {
            try
            {
                PacketsReceived++;
                packet.LoadHeader();

                RaisePacketReceived(new DataEventArgs<PacketBuffer>(packet));
            }
            catch(Exception e)
            {
                Logger.Error(e, "Couldn't handle received packet");
            }
        }

        private void PhysicalLayerOnBytesReceived(object sender, DataEventArgs<byte[]> e)
        {
            _rxThroughputCalc.AddBytes(e.Data.Length);

            // An empty chunk counts as a bad packet but is still included in the receive
            // throughput above.
            if(e.Data.Length == 0)
            {
                BadPackets++;
                return;
            }

            receiveBuffer.AddRange(e.Data);

            // The frame is dropped once more than 255 bytes arrive without a delivered packet.
            if (receiveBuffer.Count > 255) //if buffer.TotalLength exceeds this buffer    
            {
                Logger.Error("Buffer overflow on receive. Drop frame.");
                receiveBuffer.Clear();

                return;
            }

            // No delimiter yet, so the partial frame stays buffered for the next chunk.
            if (!receiveBuffer.Contains(0x00))
            {
                return;
            }

            Logger.Trace("Received packet with {0} bytes data", receiveBuffer.Count);

            var packet = new PacketBuffer();
            packet.TotalLength = receiveBuffer.Count;
            receiveBuffer.CopyTo(packet.RawData);
            CobsDecode(packet);
            receiveBuffer.Clear();

            HandleReceivedPacket(packet);
        }

        /// <summary>
        /// Walks the code chain from index 0, zeroing each code byte and jumping ahead by its
        /// value, until a zero byte is met; for example [2,5,2,7,0] becomes [0,5,0,7,0].
        /// </summary>
        private void CobsDecode(PacketBuffer packet)
        {
            int readIndex = 0;
            while (readIndex < packet.TotalLength)
            {
                byte code = packet.RawData[readIndex];
                if (code == 0x00)
                    break;

                packet.RawData[readIndex] = 0x00;
                readIndex += code;
            }
        }

        /// <summary>
        /// Index 0 is treated as the first code slot, and each zero byte becomes the next slot,
        /// holding its distance to the following zero; for example [x,5,0,7,0] becomes [2,5,2,7,1],
        /// and SendPacket then sets the last byte to 0.
        /// </summary>
        private void CobsEncode(PacketBuffer buffer)
        {
            int codeIndex = 0;
            byte code = 0x01;

            for (int readIndex = 1; readIndex < buffer.TotalLength; readIndex++)
            {
                if (buffer.RawData[readIndex] == 0x00)
                {
                    buffer.RawData[codeIndex] = code;
                    codeIndex = readIndex;
                    code = 1;
                }
                else
                {
                    code++;
                }
            }
            buffer.RawData[codeIndex] = code;
        }
    }
}
