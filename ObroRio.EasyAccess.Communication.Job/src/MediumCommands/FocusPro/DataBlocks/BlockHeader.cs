using System;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
    /// <summary>
    /// Represents a data block which marks a series of blocks together. It is always the start of a command to the medium or is inside of a compound block.
    /// </summary>
    public class BlockHeader : IBlock
    {
        private readonly int remainingCounter;
        private readonly CommandWriter writer;

        /// <summary>
        /// Returns a raw data array containing this instance and all sub blocks
        /// </summary>
        public virtual byte[] GetData()
        {
            // Unused slots get null-terminating headers so all seven header bytes exist before the
            // checksum at bit 56. The Position < 64 check stops a second call from appending
            // another checksum.
            while (writer.Position < 56)
            {
                AddNullBlock();
            }

            if (writer.Position < 64)
            {
                writer.WriteCheckSum();
            }

            return writer.GetBinaryData();
        }

        /// <summary>
        /// Gets the type of the block.
        /// </summary>
        /// <value>
        /// The type of the block.
        /// </value>
        public BlockType BlockType => BlockType.Reserved;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockHeader" /> class.
        /// </summary>
        /// <param name="remainingCounter">The remaining counter.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">remainingCounter</exception>
        public BlockHeader(int remainingCounter)
        {
            // Seven bits, because each of the seven header bytes carries one bit of the counter.
            if (remainingCounter < 0 || remainingCounter > 127)
            {
                throw new ArgumentOutOfRangeException(nameof(remainingCounter));
            }
            this.remainingCounter = remainingCounter;
            writer = new CommandWriter();
        }

        /// <summary>
        /// Adds a block header byte.
        /// </summary>
        /// <param name="profileNumber">The profile number.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">profileNumber</exception>
        public void AddBlock(int profileNumber, BlockType blockType)
        {
            if (profileNumber < 1 || profileNumber > 15)
            {
                throw new ArgumentOutOfRangeException(nameof(profileNumber));
            }
            WriteHeaderByte(profileNumber, blockType);
        }

        /// <summary>
        /// Adds a header block which signals a end of blocks in the current command.
        /// </summary>
        public void AddNullBlock()
        {
            WriteHeaderByte(0, BlockType.NullTerminating);
        }

        private void WriteHeaderByte(int profileNumber, BlockType blockType)
        {
            // Seven header bytes fit in bits 0-55. A position above 48 means all seven are used.
            if (writer.Position > 48)
            {
                throw new InvalidOperationException("maximum number of blocks was already added.");
            }

            // Spreads the 7-bit counter over the last bit of the header bytes, most significant
            // bit first. For example, with counter 5 (0000101) the fifth and seventh bytes carry a
            // 1.
            int shiftOffset = 6 - writer.Position / 8;
            writer.Write(profileNumber, 4);
            writer.Write((int)blockType, 3);
            writer.Write(remainingCounter >> shiftOffset, 1);
        }
    }
}
