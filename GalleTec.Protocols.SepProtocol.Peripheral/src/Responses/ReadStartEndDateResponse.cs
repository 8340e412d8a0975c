/*
 * Response with a reserved byte followed by a start date and an end date, each in medium date
 * format. On load the reserved byte is read and dropped, and on save it is written as zero, so
 * both dates stay at fixed offsets. Size 10 includes the command code.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadStartEndDateResponse : PeripheralResponseBase
    {
        public ReadStartEndDateResponse()
            : base(CommandCode.ReadStartEndDate, 10)
        {
        }

        public MediumDate StartDate { get; set; }

        public MediumDate EndDate { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // reserve
            reader.ReadByte();

            StartDate = reader.ReadMediumDate();
            EndDate = reader.ReadMediumDate();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // reserve
            writer.Write(0, 8);

            writer.Write(StartDate);
            writer.Write(EndDate);
        }
    }
}
