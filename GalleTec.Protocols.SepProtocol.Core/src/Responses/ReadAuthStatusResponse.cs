/*
 * Wraps a one-byte authorization status reply.
 */
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses
{
    public class ReadAuthStatusResponse : DeviceResponse
    {
        private const int IsInListIndex = 0;

        public bool IsInList
        {
            // The stored flag is inverted: IsInList is true when byte 0 decodes as false, and the
            // setter replaces Data with the encoding of the negated value.
            get => !EndianBitConverter.Little.ToBoolean(this.Data, IsInListIndex);
            set => this.Data = EndianBitConverter.Little.GetBytes(!value);
        }

        public ReadAuthStatusResponse() : base(DeviceCommandResponseCode.ReadAuthStatus, new byte[1])
        {
        }
    }
}
