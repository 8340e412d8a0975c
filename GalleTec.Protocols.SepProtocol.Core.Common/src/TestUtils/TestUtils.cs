/*
 * Declares a callback type that takes a direction, a frame counter and a size byte.
 */
namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.TestUtils
{
    public delegate void PreSendHook(byte direction, byte FrameCounter, byte size);
}
