/*
 * ReadVisionMutationNumber request with no payload, defined only by the command code it gives its
 * base.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public class ReadVisionMutationNumberCommand : EmptyPeripheralCommandBase
    {
        public ReadVisionMutationNumberCommand() : base(Telegrams.CommandCode.ReadVisionMutationNumber)
        { }
    }
}
