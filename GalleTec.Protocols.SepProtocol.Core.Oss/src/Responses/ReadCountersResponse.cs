/*
 * Parses the device counters: nine 32-bit counts read in a fixed order, then two six-byte BCD
 * timestamps, one for the last initialization and one for the last manual reset. Each timestamp is
 * decoded by getDateTimeFromBcd through ComponentDateTimeBcd.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadCountersResponse : DeviceResponse
    {
        public int WakeupCounter { get; private set; }

        public int MediumCounter { get; private set; }

        public int MediumErrorCounter { get; private set; }

        public int DoorOpenCounter { get; private set; }

        public int DoorCloseCounter { get; private set; }

        public int CpuResetCounter { get; private set; }

        public int ProgDetectedCounter { get; private set; }

        public int BatteryWarnSignallingCounter { get; private set; }

        public int InitializedCounter { get; private set; }

        /// <summary>
        /// This always has a value after LoadPayload, because getDateTimeFromBcd returns a plain
        /// DateTime.
        /// </summary>
        public DateTime? LastInitialized { get; private set; }

        public DateTime? LastManualReset { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            WakeupCounter = reader.ReadInt(32);
            MediumCounter = reader.ReadInt(32);
            MediumErrorCounter = reader.ReadInt(32);
            DoorOpenCounter = reader.ReadInt(32);
            DoorCloseCounter = reader.ReadInt(32);
            CpuResetCounter = reader.ReadInt(32);

            ProgDetectedCounter = reader.ReadInt(32);
            BatteryWarnSignallingCounter = reader.ReadInt(32);
            InitializedCounter = reader.ReadInt(32);

            LastInitialized = getDateTimeFromBcd(reader);
            LastManualReset = getDateTimeFromBcd(reader);
        }

        /// <summary>
        /// Consumes six bytes: year high, year low, month, day, hour and minute, each a BCD pair,
        /// such as 0x30 for 30.
        /// </summary>
        private DateTime getDateTimeFromBcd(CommandReader reader)   // Format of 0x12345678 = Year: 1234 Month: 56 Day: 78
        {
            var yearH = reader.ReadByte();
            var yearL = reader.ReadByte();
            var month = reader.ReadByte();
            var day = reader.ReadByte();

            var hour = reader.ReadByte();

            // The minute is the last byte read; the other five are already in locals, so reading
            // it inside the call keeps the byte order.
            return new ComponentDateTimeBcd(reader.ReadByte(), hour, day, month, yearL, yearH).DateTime;
        }
    }
}
