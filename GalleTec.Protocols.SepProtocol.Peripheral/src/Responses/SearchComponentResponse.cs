/*
 * Holds a peripheral's reply to a component search: site codes, model, firmware text and an
 * InterCom network address. LoadPayload decodes the fields from a CommandReader, and SavePayload
 * encodes them through a CommandWriter in the same order and with the same bit widths. The two
 * methods must therefore be changed together, or a saved payload will no longer load back
 * correctly.
 */
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class SearchComponentResponse : PeripheralResponseBase
    {
        public SearchComponentResponse() : base(CommandCode.SearchComponent, 20) { }

        public int FacilityCode { get; set; }
        public byte SystemCode { get; set; }
        public int LockCode { get; set; }
        public int McListSize { get; set; }
        public ModelType Model { get; set; }
        public string Firmware { get; set; }

        public NetworkAddress InterComAddress { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            FacilityCode = reader.ReadInt(16);
            SystemCode = reader.ReadByte();
            LockCode = reader.ReadInt(16);
            McListSize = reader.ReadInt(24);
            Model = (ModelType)reader.ReadByte();
            Firmware = reader.ReadAsciiString(6);
            // The 32 bits are read as unsigned before the address is built. SavePayload casts
            // Value back to int, which in the default unchecked context keeps the same bit
            // pattern.
            uint address = (uint)reader.ReadInt(32);
            InterComAddress = new NetworkAddress(address);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(FacilityCode, 16);
            writer.Write(SystemCode, 8);
            writer.Write(LockCode, 16);
            writer.Write(McListSize, 24);
            writer.Write((int)Model, 8);
            writer.Write(Firmware, 6, ' ');
            var address = (int)InterComAddress.Value;
            writer.Write(address);
        }
    }
}
