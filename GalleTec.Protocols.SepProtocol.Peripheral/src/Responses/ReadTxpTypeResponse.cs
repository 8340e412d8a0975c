/*
 * Response carrying a TxpType as one byte, with size 2 including the command code. The byte is
 * cast to the enum without a check, and saving writes the enum's integer value in 8 bits.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadTxpTypeResponse : PeripheralResponseBase
    {
        public ReadTxpTypeResponse()
            : base(CommandCode.ReadTxpType, 2)
        {
        }

        public TxpType TxpType { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            TxpType = (TxpType)reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)TxpType, 8);
        }
    }
}
