/*
 * Frames packets over a byte-oriented physical layer, using COBS encoding with a zero byte as the
 * frame delimiter. Sending computes the CRC, COBS-encodes in place, appends a zero terminator, and
 * backs off randomly while the line is occupied. Receiving collects nonzero bytes from
 * ByteReceived into a buffer and, on each zero, hands the filled buffer to a producer/consumer
 * queue. The queue's consumer thread decodes COBS, checks the CRC-8 and raises PacketReceived.
 * Start must run for both the physical layer and the consumer to work.
 */
using System;
using System.Threading;
using NLog;
using GalleTec.Protocols.InterCom.Net;
using GalleTec.Protocols.InterCom.Net.DataLink;
using GalleTec.Protocols.InterCom.Net.Physical;
using GalleTec.Protocols.InterCom.Net.Utilities;
using GalleTec.Utility.Core.Threading;
using GalleTec.Utility.Logging;

namespace GalleTec.Protocols.InterCom.Stack
{
    public class SerialDataLinkLayer : IDataLinkLayer, IDataLinkLayerStatistics
    {
        private static readonly Logger Logger = LogHelper.GetLogger<SerialDataLinkLayer>();
        private readonly IPhysicalLayer _physicalLayer;
        private readonly ProducerConsumerQueue<PacketBuffer> _packetHandlingQueue;
        private readonly Random _random = new Random();

        /// <summary>
        /// This is the number of bytes collected for the current frame. The value int.MinValue
        /// marks an overflowed frame whose bytes are ignored until the next zero.
        /// </summary>
        private int _receiveCount;
        private PacketBuffer _receivePacket = new PacketBuffer();
        private readonly ThroughputCalculator _rxThroughputCalc = new ThroughputCalculator();
        private readonly ThroughputCalculator _txThroughputCalc = new ThroughputCalculator();
        private long _totalWaitTime;

        public SerialDataLinkLayer(IPhysicalLayer physicalLayer)
        {
            _physicalLayer = physicalLayer;
            _packetHandlingQueue = new ProducerConsumerQueue<PacketBuffer>(HandleReceivedPacket, 100);

            _physicalLayer.ByteReceived += PhysicalLayerOnByteReceived;
        }

        public event EventHandler<DataEventArgs<PacketBuffer>> PacketReceived;

        public IDataLinkLayerStatistics GetStatistics()
        {
            return this;
        }

        public int PacketsSent { get; private set; }
        public int PacketsReceived { get; private set; }
        public int CrcErrors { get; private set; }
        public int BadPackets { get; private set; }
        /// <summary>
        /// Integer division, so a total of 7 ms over 2 sent packets reports 3.
        /// </summary>
        public int AvgWaitTime { get { return PacketsSent == 0 ? 0 : (int) (_totalWaitTime/PacketsSent); } }
        public int MaxWaitTime { get; private set; }
        public int RxThroughput { get { return _rxThroughputCalc.Throughput; } }
        public int TxThroughput { get { return _txThroughputCalc.Throughput; } }

        public void Start()
        {
            _physicalLayer.Start();
            _packetHandlingQueue.StartConsumer();
        }

        public void Stop()
        {
            // The port is closed before the queue stops, so the reader thread sees a normal close
            // and never adds a byte to a stopped queue on a port that is being closed.
            _physicalLayer.Stop();
            _packetHandlingQueue.StopConsumer();
        }

        public void SendPacket(PacketBuffer buffer)
        {
            if (buffer.DllDataLength <= 2)
                throw new ArgumentException("Bad packet buffer");

            // Encoding works in place, so the IsCobsed flag makes a resend of the same buffer skip
            // a second CRC and encoding pass.
            if (!buffer.IsCobsed)
            {
                buffer.CalculateCrc();
                CobsEncode(buffer);
                buffer.IsCobsed = true;
            }

            // The terminator is written at index TotalLength, so RawData needs one spare byte past
            // the packet.
            buffer.RawData[buffer.TotalLength] = 0; // 0-termination (for framing)

            Logger.Trace("Sending packet with {0} bytes data", buffer.TotalLength);

            SendBytes(buffer.RawData, 0, buffer.TotalLength + 1); // NOTE: + 1 for zero termination
        }

        public void Dispose()
        {
            // Stops the consumer and detaches from the physical layer; the physical layer itself
            // is left running.
            _packetHandlingQueue.StopConsumer();
            _physicalLayer.ByteReceived -= PhysicalLayerOnByteReceived;
        }

        /// <summary>
        /// Byte 0 serves as the first code byte. Each zero after it is replaced by the distance to
        /// the next zero or to the end. Example: [x,5,0,7] with TotalLength 4 becomes [2,5,2,7].
        /// </summary>
        private void CobsEncode(PacketBuffer buffer)
        {
            // NOTE: performance suggestion 1: use width of data processed by CPU (e.g. 32/64 bits)
            // NOTE: performance suggestion 2: maybe use buffer.AppDataLength instead of buffer.TotalLength

            var currPtr = 0;
            byte codeCounter = 1;

            // NOTE: don't go over first header byte since it must be 0 for framing
            for (var i = 1; i < buffer.TotalLength; i++)
            {
                if (buffer.RawData[i] == 0)
                {
                    buffer.RawData[currPtr] = codeCounter;
                    currPtr = i;
                    codeCounter = 1;
                }
                else
                {
                    codeCounter++;
                }
            }

            buffer.RawData[currPtr] = codeCounter;
        }

        private void SendBytes(byte[] data, int offset, int length)
        {
            // The count includes the terminator byte and is added before any backoff wait.
            _txThroughputCalc.AddBytes(length);

            // do carrier sense and backoff
            var maxBackoffSlots = 2;
            // Each wait is a random 0 to maxBackoffSlots-1 ms. The bound doubles from 2 up to
            // 32768: first 0 or 1 ms, then up to 3 ms, then up to 7 ms, and so on.
            while (_physicalLayer.IsOccupied)
            {
                var waitTime = _random.Next(maxBackoffSlots);

                _totalWaitTime += waitTime;
                MaxWaitTime = Math.Max(MaxWaitTime, waitTime);

                Thread.Sleep(waitTime /* ms */);
                if (maxBackoffSlots < 32768) maxBackoffSlots <<= 1;
            }

            _physicalLayer.SendBytes(data, offset, length);

            PacketsSent++;
        }

        protected virtual void RaisePacketReceived(DataEventArgs<PacketBuffer> e)
        {
            var handler = PacketReceived;
            if (handler != null) handler(this, e);
        }

        private void HandleReceivedPacket(PacketBuffer packet)
        {
            try
            {
                // COBS decoding
                int currPtr;
                // Walks the chain of code bytes and zeroes each one, which restores the original
                // zeros. [2,5,2,7] steps 0 to 2 to 4 and becomes [0,5,0,7].
                for (currPtr = 0; currPtr < packet.TotalLength;)
                {
                    var codeByte = packet.RawData[currPtr];
                    if (codeByte == 0) break; // 0 is termination

                    packet.RawData[currPtr] = 0;
                    currPtr += codeByte;
                }

                // A well-formed chain lands exactly on TotalLength. Stopping at a zero code or
                // jumping past the end means a corrupt frame.
                if (currPtr != packet.TotalLength)
                {
                    // bad packet structure
                    BadPackets++;
                    return;
                }

                // The CRC covers NetDataLength bytes starting after the leading byte, which
                // decoding left as zero.
                var crc8 = Crc8.Compute(packet.RawData, 1, packet.NetDataLength);
                if (crc8 != packet.Crc8)
                {
                    CrcErrors++;
                    Logger.Warn("Got bad packet CRC: {0:X2} instead of {1:X2}", crc8, packet.Crc8);
                    return;
                }

                PacketsReceived++;

                packet.LoadHeader(); // load network layer header for later use

                RaisePacketReceived(new DataEventArgs<PacketBuffer>(packet));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Couldn't handle received packet");
            }
        }

        private void PhysicalLayerOnByteReceived(object sender, DataEventArgs<byte> e)
        {
            _rxThroughputCalc.Increment();

            if (e.Data != 0)
            {
                // Once the count is int.MinValue this test fails on every later byte, so an
                // overflowed frame is dropped as a whole.
                if (_receiveCount >= 0 && _receiveCount < _receivePacket.RawData.Length)
                {
                    _receivePacket.RawData[_receiveCount++] = e.Data;
                }
                else
                {
                    // wait until next zero is received and discard packet
                    _receiveCount = int.MinValue;
                }
                return;
            }

            // minimal packet: CRC + NetDataOffset
            if (_receiveCount < 2)
            {
                // no packet received
                Logger.Debug("Received packet with only {0} bytes data", _receiveCount);
                // This also counts back-to-back zeros and overflowed frames (count int.MinValue)
                // as bad, and then resets for the next frame.
                BadPackets++;
                _receiveCount = 0;

                return;
            }

            // got entire packet - enqueue to producer/consumer queue
            Logger.Trace("Received packet with {0} bytes data", _receiveCount);

            // copy buffer for subsequent receipt
            var copy = _receivePacket;
            // The queued buffer is decoded later on the consumer thread, so receiving continues
            // into a fresh buffer instead of overwriting it.
            _receivePacket = new PacketBuffer();

            // The length excludes the zero terminator, which was never stored.
            copy.TotalLength = _receiveCount;
            _packetHandlingQueue.Enqueue(copy);
            
            _receiveCount = 0;
        }
    }
}
