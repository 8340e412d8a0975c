/*
 * Job-done command with a twelve-byte payload: the five-byte job identifier, one byte of job
 * state, a four-byte seconds-since-epoch timestamp and a two-byte sync id. Both methods must keep
 * this field order, since nothing in the bytes marks where a field starts.
 */
using System;
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Utility;

namespace GalleTec.Protocols.Seams.Core.Command
{
    public class JobDoneCommand : CommandBase
    {
        public JobDoneCommand()
            : base(CommandCode.JobDoneCommand)
        {
            JobIdentifier = new JobIdentifier();
        }

        public JobIdentifier JobIdentifier { get; private set; }
        public JobState JobState { get; set; }
        public DateTime Timestamp { get; set; }
        public ushort ElmSyncId { get; set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            JobIdentifier.Serialize(writer);
            writer.Write((byte) JobState);
            writer.WriteTimestamp(Timestamp);
            writer.Write(ElmSyncId);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            JobIdentifier.Deserialize(reader);
            JobState = (JobState) reader.ReadByte();
            Timestamp = reader.ReadTimestamp();
            ElmSyncId = reader.ReadUInt16();
        }
    }
}
