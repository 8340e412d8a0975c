/*
 * Builds the byte image of a component job: a header with total length, cylinder code and job
 * number, followed by one record per queued component command. Each ComponentCommandRecord encodes
 * its command fully in its constructor, and ComponentJobBlock.GetData combines them the first time
 * it runs. Later calls return those same bytes, so every command must be added before the first
 * GetData.
 */
using System.Collections.Generic;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
    /// <summary>
    /// Represents a block for Focus PRO components which configures a stored component command to execute.
    /// </summary>
    public class ComponentJobBlock
    {
        private readonly int jobNumber;
        private readonly int cylinderCode;
        private readonly CommandWriter writer;
        private readonly List<ComponentCommandRecord> commandRecords;

        /// <summary>
        /// Gets the raw bytes.
        /// </summary>
        /// <returns>The raw bytes.</returns>
        public byte[] GetData()
        {
            // Position zero means nothing has been encoded yet; after that this branch is skipped
            // and the stored bytes are returned unchanged.
            if (writer.Position == 0)
            {
                int recordsLength = 0;
                foreach (ComponentCommandRecord record in commandRecords)
                {
                    recordsLength += record.GetData().Length;
                }

                // The 16-bit length is the sum of the record lengths plus 7, e.g. records of 4 and
                // 6 bytes give 17.
                writer.Write(recordsLength + 7, 16);
                writer.Write(cylinderCode, 16);
                writer.Write(jobNumber, 16);
                writer.WriteCheckSum();

                foreach (ComponentCommandRecord record in commandRecords)
                {
                    writer.Write(record.GetData());
                }
            }

            return writer.GetBinaryData();
        }

        /// <summary>
        /// Constructor for the <see cref="ComponentJobBlock"/> class.
        /// </summary>
        /// <param name="cylinderCode">The code of the <see cref="Data.Model.Components.ElectronicComponent"/> the command is for.</param>
        /// <param name="jobNumber">The job number.</param>
        public ComponentJobBlock(int cylinderCode, int jobNumber)
        {
            writer = new CommandWriter();
            commandRecords = new List<ComponentCommandRecord>();
            this.cylinderCode = cylinderCode;
            this.jobNumber = jobNumber;
        }

        /// <summary>
        /// Adds a component command to this instance.
        /// </summary>
        /// <param name="command">The command.</param>
        public void AddComponentCommand(ComponentCommand command)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }

            commandRecords.Add(new ComponentCommandRecord(command));
        }
    }

    public class ComponentCommandRecord
    {
        private readonly CommandWriter writer;

        public byte[] GetData()
        {
            return writer.GetBinaryData();
        }

        public ComponentCommandRecord(ComponentCommand command)
        {
            if (command == null)
            {
                throw new System.ArgumentNullException(nameof(command));
            }

            // Commands whose MediumCompatible flag is false are refused here, so they can never
            // reach a job block.
            if (!command.MediumCompatible)
            {
                throw new System.ArgumentException("incompatible component command");
            }

            writer = new CommandWriter();
            // The length counts 3 bytes on top of the command payload, e.g. a 3-byte payload gives
            // 6. It is stored in 8 bits, ahead of the opcode, the payload and the checksum.
            int commandLength = 3 + (command.BinaryData == null ? 0 : command.BinaryData.Length);
            writer.Write(commandLength, 8);
            writer.Write((int)command.OpCode, 8);
            if (command.BinaryData != null)
            {
                writer.Write(command.BinaryData);
            }
            writer.WriteCheckSum();
        }
    }
}
