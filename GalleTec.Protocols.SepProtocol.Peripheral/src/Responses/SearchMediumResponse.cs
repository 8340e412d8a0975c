/*
 * Holds a peripheral's reply to a medium search: the medium type, the facility, system and medium
 * codes, and a type code.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class SearchMediumResponse : PeripheralResponseBase
    {
        public SearchMediumResponse() : base(CommandCode.SearchMedium, 9) { }

        public MediumType MediumType { get; set; }
        public MediumTypeCode TypeCode { get; set; }
        public int MediumCode { get; set; }
        public byte SystemCode { get; set; }
        public int FacilityCode { get; set; }

        /// <summary>
        /// The wire order differs from the declaration order: type byte, 16-bit facility, system
        /// byte, 24-bit medium code, then type-code byte. SavePayload writes the same sequence, so
        /// reordering only one side breaks round-tripping.
        /// </summary>
        internal override void LoadPayload(CommandReader reader)
        {
            MediumType = (MediumType) reader.ReadByte();
            FacilityCode = reader.ReadInt(16);
            SystemCode = reader.ReadByte();
            MediumCode = reader.ReadInt(24);
            TypeCode = (MediumTypeCode) reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int) MediumType, 8);
            writer.Write(FacilityCode, 16);
            writer.Write(SystemCode, 8);
            // Values above 16777215 cannot fit in this 24-bit field.
            writer.Write(MediumCode, 24);
            writer.Write((int) TypeCode, 8);
        }
    }
}
