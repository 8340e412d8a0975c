using System;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
	/// <summary>
	/// Represents a command for writing a data block into an Electronic Medium.
	/// </summary>
	public class WriteBlock : MediumCommand
	{
		/// <summary>
		/// Constructor for the <see cref="WriteBlock"/> class.
		/// </summary>
		public WriteBlock()
		{
			Writer.Write((int)FocusProMediumCommandCode.WriteBlock, 8);
		}

        /// <summary>
        /// Sets data block and address.
        /// Can be called only once.
        /// </summary>
        /// <param name="blockAddress">The address of the block.</param>
        /// <param name="data">The data to write.</param>
        /// <returns>Bytes written.</returns>
        public int SetBlockData(int blockAddress, byte[] data)
        {
            if (data.Length < 1 || data.Length > 255)
            {
                throw new ArgumentOutOfRangeException(nameof(data));
            }
            if (blockAddress < 0 || blockAddress > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(blockAddress));
            }

            if (Writer.Position > 8)
            {
                throw new InvalidOperationException("block data were already set");
            }

            return SetBlockData(blockAddress, data, 0);
        }

        /// <summary>
        /// Sets data block and address.
        /// Can't be called when block data were already set.
        /// </summary>
        /// <param name="blockAddress">The address of the block.</param>
        /// <param name="data">The data to write.</param>
        /// <param name="offset">The offset of the data in the block.</param>
        /// <returns>Bytes written.</returns>
        public int SetBlockData(int blockAddress, byte[] data, int offset)
        {
            if (blockAddress < 0 || blockAddress > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(blockAddress));
            }

            if (Writer.Position > 8)
            {
                throw new InvalidOperationException("block data were already set");
            }

            Writer.Write(blockAddress, 16);

            int length = data.Length - offset;

            if (length < 1)
            {
                throw new ArgumentOutOfRangeException();
            }

            length = length > 255 ? 255 : length;

            Writer.Write(length, 8);
            Writer.Write(data, offset, length);
            return length;
        }

        /// <summary>
        /// Sets data block and address.
        /// Can't be called when block data were already set.
        /// </summary>
        /// <param name="address">The address of the block.</param>
        /// <param name="block">The block to write.</param>
        /// <returns>Bytes written.</returns>
        public int SetBlockData(int address, IBlock block)
        {
            return SetBlockData(address, block.GetData());
        }
	}
}
