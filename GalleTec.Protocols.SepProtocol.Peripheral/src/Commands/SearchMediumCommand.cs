using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Asks the peripheral for a medium in its field; the size of 3 is the code byte plus one flag
    /// byte for each medium family searched.
    /// </summary>
    public class SearchMediumCommand : PeripheralCommandBase
    {
        public SearchMediumCommand() : base(CommandCode.SearchMedium, 3)
        { }

        public bool CanSearchForVisionMedia { get; set; }

        public bool CanSearchForFocusProMedia { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            CanSearchForVisionMedia = reader.ReadBool();
            CanSearchForFocusProMedia = reader.ReadBool();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(CanSearchForVisionMedia);
            writer.Write(CanSearchForFocusProMedia);
        }
    }
}
