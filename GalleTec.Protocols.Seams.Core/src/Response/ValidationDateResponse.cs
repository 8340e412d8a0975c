/*
 * Validation-date response whose payload is only the status code as one byte, cast from the enum
 * on write and back to it on read.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Response
{
    public class ValidationDateResponse : ResponseBase
    {
        public ValidationDateResponse()
            : base(CommandCode.ValidationDateResponse)
        {
        }

        public StatusCode StatusCode { get; set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            writer.Write((byte) StatusCode);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            StatusCode = (StatusCode) reader.ReadByte();
        }
    }
}
