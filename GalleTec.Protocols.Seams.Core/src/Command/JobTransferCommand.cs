/*
 * Job-transfer command carrying a job identifier, four option flags packed into one byte, a
 * validation distance, start and end dates, and an opaque block of bytes. The block is written
 * with no length prefix, so it must stay last; deserializing takes every byte left in the payload
 * as BlockData.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core.Command
{
    public class JobTransferCommand : CommandBase
    {
        private ushort _validationDistance;

        public JobTransferCommand()
            : base(CommandCode.JobTransferCommand)
        {
            JobIdentifier = new JobIdentifier();
            StartDate = new Date();
            EndDate = new Date();
            BlockData = new byte[0];
        }

        public JobIdentifier JobIdentifier { get; private set; }
        public bool IgnoreJobNumber { get; set; }
        public bool HasCommunication { get; set; }
        public bool CollectEvents { get; set; }
        public bool CollectBatteryStatus { get; set; }
        public ushort ValidationDistance
        {
            get { return _validationDistance; }
            set
            {
                // Values above 500 throw. DeserializePayload assigns through this setter, so a
                // received distance above 500 throws as well.
                if (value > 500)
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                _validationDistance = value;
            }
        }
        public Date StartDate { get; private set; }
        public Date EndDate { get; private set; }
        public byte[] BlockData { get; set; }

        internal override void SerializePayload(BinaryWriter writer)
        {
            // One bit per option; for example, HasCommunication and CollectEvents together give
            // 0x02 | 0x04 = 0x06.
            byte flags = 0;
            if (IgnoreJobNumber) flags |= 0x01;
            if (HasCommunication) flags |= 0x02;
            if (CollectEvents) flags |= 0x04;
            if (CollectBatteryStatus) flags |= 0x08;

            JobIdentifier.Serialize(writer);
            writer.Write(flags);
            writer.Write(ValidationDistance);
            StartDate.Serialize(writer);
            EndDate.Serialize(writer);
            writer.Write(BlockData);
        }

        internal override void DeserializePayload(BinaryReader reader)
        {
            JobIdentifier.Deserialize(reader);
            var flags = reader.ReadByte();
            ValidationDistance = reader.ReadUInt16();
            StartDate.Deserialize(reader);
            EndDate.Deserialize(reader);
            // This relies on the reader's stream holding only this payload. The fixed fields
            // before the block total 5 + 1 + 2 + 3 + 3 = 14 bytes.
            var remaining = reader.BaseStream.Length - reader.BaseStream.Position;
            BlockData = reader.ReadBytes((int) remaining);

            IgnoreJobNumber = (flags & 0x01) != 0;
            HasCommunication = (flags & 0x02) != 0;
            CollectEvents = (flags & 0x04) != 0;
            CollectBatteryStatus = (flags & 0x08) != 0;
        }
    }
}
