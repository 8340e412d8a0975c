/*
 * Status response payload: a status byte, a two-byte sync id, an antenna status byte, then the
 * serial number and software version as length-prefixed strings encoded as UTF-8 by the
 * serializer's writer and reader.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public class StatusResponse : ResponseBase
    {
        public StatusResponse()
            : base(CommandCode.StatusResponse)
        {
        }

        public StatusCode StatusCode { get; set; }
        public ushort ElmSyncId { get; set; }
        public AntennaStatus AntennaStatus { get; set; }
        public string SerialNumber { get; set; }
        public string SoftwareVersion { get; set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            writer.Write((byte) StatusCode);
            writer.Write(ElmSyncId);
            writer.Write((byte) AntennaStatus);
            // A null string is sent as empty because BinaryWriter rejects null, so it reads back
            // as an empty string rather than null.
            writer.Write(SerialNumber ?? string.Empty);
            writer.Write(SoftwareVersion ?? string.Empty);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            StatusCode = (StatusCode) reader.ReadByte();
            ElmSyncId = reader.ReadUInt16();
            AntennaStatus = (AntennaStatus) reader.ReadByte();
            SerialNumber = reader.ReadString();
            SoftwareVersion = reader.ReadString();
        }
    }
}
