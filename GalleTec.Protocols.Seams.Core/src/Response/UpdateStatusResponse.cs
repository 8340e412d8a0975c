/*
 * Update-status response with the status response's fields minus the sync id: a status byte, an
 * antenna status byte and two length-prefixed UTF-8 strings.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public class UpdateStatusResponse : ResponseBase
    {
        public UpdateStatusResponse()
            : base(CommandCode.UpdateStatusResponse)
        {
        }

        public StatusCode StatusCode { get; set; }
        public AntennaStatus AntennaStatus { get; set; }
        public string SerialNumber { get; set; }
        public string SoftwareVersion { get; set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            writer.Write((byte) StatusCode);
            writer.Write((byte) AntennaStatus);
            // Null becomes an empty string before writing because BinaryWriter throws on a null
            // string, so the receiver never sees null.
            writer.Write(SerialNumber ?? string.Empty);
            writer.Write(SoftwareVersion ?? string.Empty);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            StatusCode = (StatusCode) reader.ReadByte();
            AntennaStatus = (AntennaStatus) reader.ReadByte();
            SerialNumber = reader.ReadString();
            SoftwareVersion = reader.ReadString();
        }
    }
}
