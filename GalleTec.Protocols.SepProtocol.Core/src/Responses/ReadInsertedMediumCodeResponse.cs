/*
 * Reuses the enabled medium code reply for the inserted medium code, starting with an empty
 * buffer.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public sealed class ReadInsertedMediumCodeResponse : ReadEnabledMediumCodeResponse {
        public ReadInsertedMediumCodeResponse() : base(DeviceCommandResponseCode.ReadInsertedMediumCode, new byte[0]) {
        }
    }
}
