/*
 * GetCertificatePassword request that carries nothing beyond its command code, via
 * EmptyPeripheralCommandBase.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class GetCertificatePasswordCommand : EmptyPeripheralCommandBase
    {
        public GetCertificatePasswordCommand() : base(Telegrams.CommandCode.GetCertificatePassword)
        { }
    }
}
