/*
 * Job-transfer response with an eight-byte layout: a status byte, a two-byte little-endian sync
 * id, then the job identifier's three-byte medium code and two-byte job number. Read order mirrors
 * write order exactly.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public class JobTransferResponse : ResponseBase
    {
        public JobTransferResponse()
            : base(CommandCode.JobTransferResponse)
        {
            JobIdentifier = new JobIdentifier();
        }

        public StatusCode StatusCode { get; set; }

        public ushort ElmSyncId { get; set; }
        public JobIdentifier JobIdentifier { get; private set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            writer.Write((byte) StatusCode);
            writer.Write(ElmSyncId);
            JobIdentifier.Serialize(writer);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            StatusCode = (StatusCode) reader.ReadByte();
            ElmSyncId = reader.ReadUInt16();
            JobIdentifier.Deserialize(reader);
        }
    }
}
