/*
 * Decodes a six-byte configuration reply: validation time at byte 0, two 16-bit loop delays at
 * bytes 1-2 and 3-4, and a fallback time at byte 5. Each value is read from Data on demand.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadActAcConfigurationResponse : DeviceResponse
    {
        /// <summary>
        /// The 16-bit fields take two bytes each, so each following index skips one.
        /// </summary>
        private const int _validationTimeIndex = 0;
        private const int _loopDelayIndex = 1;
        private const int _loopResponseDelayIndex = 3;
        private const int _respFallbackIndex = 5;

        public byte validationTime => this.Data[_validationTimeIndex];

        public ushort IdleLoopDelayTime => EndianBitConverter.Little.ToUInt16(this.Data, _loopDelayIndex);

        public ushort WaitResponseLoopDelayTime => EndianBitConverter.Little.ToUInt16(this.Data, _loopResponseDelayIndex);

        public byte RspFallbackTime => this.Data[_respFallbackIndex];

        public ReadActAcConfigurationResponse()
          : base(DeviceCommandResponseCode.ReadActAcConfiguration, new byte[6])
        {
        }
    }
}
