/*
 * Sends EnableSc; the LockCode payload and its 16-bit encoding come from ScCommandBase.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class EnableScCommand : ScCommandBase
    {
        public EnableScCommand() : base(Telegrams.CommandCode.EnableSc)
        { }
    }
}
