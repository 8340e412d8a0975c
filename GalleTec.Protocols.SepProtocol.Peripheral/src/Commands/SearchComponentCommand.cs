using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Asks the peripheral to search a component over the chosen interfaces, woken by the given
    /// medium code and facility. The size of 13 is the code byte plus the 12 bytes below.
    /// </summary>
    public class SearchComponentCommand : PeripheralCommandBase
    {
        public SearchComponentCommand() : base(CommandCode.SearchComponent, 13)
        { }

        public bool CanSearchOnSerialInterface { get; set; }

        public bool CanSearchOnRadioInterface { get; set; }

        public bool CanSearchOnInfraredInterface { get; set; }

        /// <summary>
        /// Only the low 24 bits go on the wire.
        /// </summary>
        public int MediumCodeOfWakeupMedium { get; set; }

        public int FacilityCode { get; set; }

        public byte SystemCode { get; set; }

        public LoginLevel LoginLevel { get; set; }

        public bool SearchNeutralComponents { get; set; }

        public bool IsEmergencyPowerSupplySwitchedOn { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            CanSearchOnSerialInterface = reader.ReadBool();
            CanSearchOnRadioInterface = reader.ReadBool();
            CanSearchOnInfraredInterface = reader.ReadBool();
            MediumCodeOfWakeupMedium = reader.ReadInt(24);
            FacilityCode = reader.ReadInt(16);
            SystemCode = reader.ReadByte();
            LoginLevel = (LoginLevel)reader.ReadByte();
            SearchNeutralComponents = reader.ReadBool();
            IsEmergencyPowerSupplySwitchedOn = reader.ReadBool();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(CanSearchOnSerialInterface);
            writer.Write(CanSearchOnRadioInterface);
            writer.Write(CanSearchOnInfraredInterface);
            writer.Write(MediumCodeOfWakeupMedium, 24);
            writer.Write(FacilityCode, 16);
            writer.Write(SystemCode, 8);
            writer.Write((int)LoginLevel, 8);
            writer.Write(SearchNeutralComponents);
            writer.Write(IsEmergencyPowerSupplySwitchedOn);
        }
    }
}
