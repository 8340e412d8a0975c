using System;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the validation date and distance in the layout ReadValidationResponse reads: day,
    /// month, two-digit year, then the 16-bit distance.
    /// </summary>
    public class WriteValidationCommand : PeripheralCommandBase
    {
        public WriteValidationCommand() : base(CommandCode.WriteValidation, 6)
        { }

        public DateTime? Date { get; set; }

        public int ValidationDistance { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Date = reader.ReadDate();
            ValidationDistance = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.WriteDate(Date);
            writer.Write(ValidationDistance, 16);
        }
    }
}
