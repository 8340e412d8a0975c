using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the start date, the end date or both; the selector byte comes first and only the
    /// dates it names follow, start before end as in ReadStartEndDateResponse.
    /// </summary>
    public class WriteStartEndDateCommand : PeripheralCommandBase
    {
        public WriteStartEndDateCommand() : base(CommandCode.WriteStartEndDate, 10)
        { }

        public StartEndDateSelector Select { get; set; }

        public MediumDate StartDate { get; set; }

        public MediumDate EndDate { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Select = (StartEndDateSelector)reader.ReadByte();
            StartDate = Select != StartEndDateSelector.End ? reader.ReadMediumDate() : null;
            EndDate = Select != StartEndDateSelector.Start ? reader.ReadMediumDate() : null;
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)Select, 8);
            if (Select != StartEndDateSelector.End)
            {
                writer.Write(StartDate);
            }
            if (Select != StartEndDateSelector.Start)
            {
                writer.Write(EndDate);
            }
        }
    }
}
