/*
 * Decodes a 25-byte counters reply: eight three-byte counters in bytes 0-23, followed by a battery
 * warning count at byte 24.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadCountersResponse : DeviceResponse
    {
        private const int MaxCounters = 8;
        private const int CounterSize = 3;

        public uint[] Counters
        {
            get
            {
                uint[] counters = new uint[MaxCounters];
                for (int index = 0; index < MaxCounters; ++index)
                    counters[index] = EndianBitConverter.Little.ToUInt32(this.Data, index * CounterSize, CounterSize);
                return counters;
            }
        }

        public byte BattWarnCount => this.Data[24];

        public ReadCountersResponse()
          : base(DeviceCommandResponseCode.ReadCounters, new byte[25])
        {
        }
    }
}
