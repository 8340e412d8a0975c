/*
 * ReadMutationNumber request; it sends nothing besides the command code given to its base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadMutationNumberCommand : EmptyPeripheralCommandBase
    {
        public ReadMutationNumberCommand() : base(Telegrams.CommandCode.ReadMutationNumber)
        { }
    }
}
