/*
 * Answers an erase-launch medium request by reusing the block write command, carrying the given
 * address and a zero-filled 16-byte block.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands.Medium;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium {
    public sealed class EraseLaunchMediumAcknowledge : WriteBlockCommand {
        public EraseLaunchMediumAcknowledge(ushort address) {
            Address = address;
            MediumData = new byte[16];
        }
    }
}
