/*
 * Sends DisableSc with the 16-bit LockCode payload inherited from ScCommandBase.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class DisableScCommand : ScCommandBase
    {
        public DisableScCommand() : base(Telegrams.CommandCode.DisableSc)
        { }
    }
}
