/*
 * Job-done response with an eight-byte payload: a status byte, a two-byte sync id, then the
 * five-byte job identifier. This is the reverse of JobDoneCommand, which puts the identifier
 * first, so the two classes cannot share one read or write order.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public class JobDoneResponse : ResponseBase
    {
        public JobDoneResponse()
            : base(CommandCode.JobDoneResponse)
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
