/*
 * Fixed data reply of facility code, system code, medium code and medium type, loaded and saved
 * with the same widths and order. Its 2 + 1 + 3 + 1 = 7 payload bytes plus the code byte give the
 * length 8.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadFixDataResponse : PeripheralResponseBase
    {
        public ReadFixDataResponse() :
            base(CommandCode.ReadFixData, 8)
        {
        }

        public int FacilityCode { get; set; }

        public byte SystemCode { get; set; }

        public int MediumCode { get; set; }

        public MediumTypeCode TypeCode { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            this.FacilityCode = reader.ReadInt(16);
            this.SystemCode = reader.ReadByte();
            // MediumCode takes three bytes, not a full int's four.
            this.MediumCode = reader.ReadInt(24);
            this.TypeCode = (MediumTypeCode) reader.ReadByte();
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(this.FacilityCode, 16);
            writer.Write(this.SystemCode, 8);
            writer.Write(this.MediumCode, 24);
            // The enum goes back out as an 8-bit int, the same width TypeCode was read from.
            writer.Write((int) this.TypeCode, 8);
        }
    }
}
