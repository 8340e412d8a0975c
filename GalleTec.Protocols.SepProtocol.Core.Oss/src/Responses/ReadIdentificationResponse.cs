/*
 * Parses the identification reply in one fixed order: site and door ids, the stamp length, a
 * 12-byte stamp kept as hex text, and 6 ASCII firmware characters. These are followed by setup
 * state and technology in two 4-bit fields, a 200-byte UTF-8 door name and an 8-bit manufacturer
 * id.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses
{
    public class ReadIdentificationResponse : DeviceResponse
    {
        public ReadIdentificationResponse()
        {
        }

        public int SiteId { get; private set; }

        public int DoorId { get; private set; }

        public byte StampLength { get; private set; }

        private byte[] ossStamp;
        private string ossStampString;

        public string OssStamp {
            get { return ossStampString; }
            // Setting OssStamp changes only the text; the stored stamp bytes stay as they were
            // loaded.
            set {
                ossStampString = value;
            }
        }

        public string Firmware { get; private set; }

        public SetupState SetupState { get; private set; }

        public string DoorName { get; private set; }

        public int ManufacturerID { get; private set; }

        public Technology Technology { get; private set; }

        internal override void LoadPayload(CommandReader reader)
        {
            SiteId = reader.ReadInt(16);
            DoorId = reader.ReadInt(16);
            StampLength = reader.ReadByte();
            ossStamp = reader.ReadBytes(12);

            // The 12 bytes give 24 uppercase hex characters, so 0x0A followed by 0xFF gives
            // "0AFF".
            ossStampString = BitConverter.ToString(ossStamp).Replace("-", string.Empty);

            Firmware = reader.ReadAsciiString(6);
            SetupState = (Data.SetupState)reader.ReadInt(4);
            Technology = (Data.Technology)reader.ReadInt(4);
            DoorName = System.Text.Encoding.UTF8.GetString(reader.ReadBytes(200)).TrimEnd(' ', '\0');
            ManufacturerID = reader.ReadInt(8);
        }
    }
}
