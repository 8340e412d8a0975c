/*
 * A continued transaction list reply that uses a 33-byte buffer.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadTalContinueResponse : ReadTalBase
    {
        public ReadTalContinueResponse() : base(DeviceCommandResponseCode.ReadTalContinue, new byte[33])
        {
        }
    }
}
