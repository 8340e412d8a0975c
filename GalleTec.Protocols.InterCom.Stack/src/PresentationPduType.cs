/*
 * Presentation PDU types, stored as one byte: KeyRequest opens the exchanges, and Crypto marks
 * stream-cipher packets.
 */
namespace GalleTec.Protocols.InterCom.Stack
{
    internal enum PresentationPduType : byte
    {
        NoCrypto = 0,
        KeyRequest = 1,
        KeyResponse = 2,
        Crypto = 3
    }
}
