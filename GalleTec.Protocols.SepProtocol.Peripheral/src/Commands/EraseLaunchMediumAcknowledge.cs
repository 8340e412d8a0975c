/*
 * WriteBlockCommand preset to sixteen zero bytes at the given address, with Length taken from Data
 * so the two always agree.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public sealed class EraseLaunchMediumAcknowledge : WriteBlockCommand
    {
        public EraseLaunchMediumAcknowledge(ushort address)
        {
            Address = address;
            Data = new byte[16];
            Length = (byte)Data.Length;
        }
    }
}
