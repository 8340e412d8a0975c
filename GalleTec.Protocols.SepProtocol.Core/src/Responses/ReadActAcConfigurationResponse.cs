using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public sealed class ReadActAcConfigurationResponse : DeviceResponse
    {
        private const int _validationTimeIndex = 0;
        private const int _loopDelayIndex = 1;
        private const int _loopResponseDelayIndex = 3;
        private const int _respFallbackIndex = 5;

        public byte validationTime => this.Data[0];

        public ushort IdleLoopDelayTime => EndianBitConverter.Little.ToUInt16(this.Data, 1);

        public ushort WaitResponseLoopDelayTime => EndianBitConverter.Little.ToUInt16(this.Data, 3);

        public byte RspFallbackTime => this.Data[5];

        public ReadActAcConfigurationResponse()
          : base(DeviceCommandResponseCode.ReadActAcConfiguration, new byte[6])
        {
        }
    }
}
