/*
 * Reply with one status byte that ReadBool(8) turns into a bool. The length 2 counts that byte
 * plus the command code, as ReadFatalHistoryResponse counts.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadCommunicationStatusResponse : PeripheralResponseBase
    {
        public ReadCommunicationStatusResponse() :
            base(CommandCode.ReadCommunicationStatus, 2)
        {
        }

        public bool Status { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.Status = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.Status);
        }
    }
}
