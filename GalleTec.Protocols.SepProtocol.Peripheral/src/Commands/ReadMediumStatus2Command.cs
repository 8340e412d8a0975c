/*
 * ReadMediumStatus2 request, distinct from ReadMediumStatus only by its command code; neither has
 * a payload.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadMediumStatus2Command : EmptyPeripheralCommandBase
    {
        public ReadMediumStatus2Command() : base(Telegrams.CommandCode.ReadMediumStatus2)
        { }
    }
}
