/*
 * Delete-job response with an eight-byte payload: a status byte, a two-byte sync id, then the
 * five-byte job identifier. The identifier comes last here, unlike in DeleteJobCommand, so both
 * methods here must keep this order in step.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public class DeleteJobResponse : ResponseBase
    {
        public DeleteJobResponse()
            : base(CommandCode.DeleteJobResponse)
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
