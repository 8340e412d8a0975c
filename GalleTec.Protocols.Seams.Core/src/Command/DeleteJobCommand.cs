/*
 * Delete-job command whose payload is only the five-byte job identifier: a three-byte medium code,
 * then a two-byte job number. Both are written from, and read into, the instance created by the
 * constructor.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
    public class DeleteJobCommand : CommandBase
    {
        public DeleteJobCommand()
            : base(CommandCode.DeleteJobCommand)
        {
            JobIdentifier = new JobIdentifier();
        }

        public JobIdentifier JobIdentifier { get; private set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            JobIdentifier.Serialize(writer);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            JobIdentifier.Deserialize(reader);
        }
    }
}
