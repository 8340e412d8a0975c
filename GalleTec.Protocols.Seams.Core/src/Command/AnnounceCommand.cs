/*
 * Announce command with an empty payload: both payload methods do nothing, so the frame carries
 * only the command code and a zero length.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
    public class AnnounceCommand : CommandBase
    {
        public AnnounceCommand()
            : base(CommandCode.AnnounceCommand)
        {
        }


        internal override void SerializePayload(BinaryWriter writer)
        {
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
        }
    }
}
