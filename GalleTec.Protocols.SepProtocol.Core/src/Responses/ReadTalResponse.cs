/*
 * The first transaction list reply, with a 33-byte buffer and decoding inherited from ReadTalBase.
 */
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadTalResponse : ReadTalBase
    {
        public ReadTalResponse() : base(DeviceCommandResponseCode.ReadTal, new byte[33]) {
        }
    }
}
