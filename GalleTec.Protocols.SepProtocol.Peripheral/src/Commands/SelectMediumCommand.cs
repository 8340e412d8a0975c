using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Selects the medium family to work on: one byte, 1 for LEGIC.
    /// </summary>
    public class SelectMediumCommand : PeripheralCommandBase
    {
        public SelectMediumCommand() : base(CommandCode.SelectMedium, 2)
        { }

        public bool IsLegic { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            IsLegic = reader.ReadBool(8);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(IsLegic);
        }
    }
}
