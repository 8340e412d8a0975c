/*
 * Reset response with a three-byte payload: a status byte, then a two-byte sync id. A shorter
 * payload fails at the sync id read, because the reader hits the end of the stream.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public class ResetResponse : ResponseBase
    {
        public ResetResponse()
            : base(CommandCode.ResetResponse)
        {
        }

        public StatusCode StatusCode { get; set; }
        public ushort ElmSyncId { get; set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            writer.Write((byte) StatusCode);
            writer.Write(ElmSyncId);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            StatusCode = (StatusCode) reader.ReadByte();
            ElmSyncId = reader.ReadUInt16();
        }
    }
}
