/*
 * Sends the validation, battery change and dismount flags behind the WriteMediumStatus2 code, one
 * byte each; with the code byte that gives the size of 4.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes the three flags ReadMediumStatus2Response reads, one byte each.
    /// </summary>
    public class WriteMediumStatus2Command : PeripheralCommandBase
    {
        public WriteMediumStatus2Command() : base(CommandCode.WriteMediumStatus2, 4)
        { }

        public bool Validation { get; set; }

        public bool BatteryChange { get; set; }

        public bool Dismount { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // Each flag is read from its own 8-bit field, in the order Validation, BatteryChange,
            // Dismount that SavePayload writes.
            Validation = reader.ReadBool(8);
            BatteryChange = reader.ReadBool(8);
            Dismount = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // Goes through the writer's bool overload, one flag per field, in the same order
            // LoadPayload reads them.
            writer.Write(Validation);
            writer.Write(BatteryChange);
            writer.Write(Dismount);
        }
    }
}
