using System.Collections.Generic;
using System.Linq;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    ///     Class to send an arbitrary command to SDU.
    /// </summary>
    public sealed class ArbitraryCommand : PeripheralCommandBase
    {
        private readonly List<byte> data;

        /// <summary>
        ///     Constructor for the Arbitrary Command.
        /// </summary>
        /// <param name="responseCode">The Response Code.</param>
        /// <param name="defaultSize">The default size.</param>
        public ArbitraryCommand(CommandCode responseCode, int defaultSize)
            : base(responseCode, defaultSize)
        {
            // The capacity is set to the payload length without the command byte; LoadPayload uses
            // it as the number of bytes to read.
            data = new List<byte>(defaultSize - 1);
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="commandData">bytes to send.</param>
        public ArbitraryCommand(params byte[] commandData)
            : base((CommandCode)commandData[0], commandData.Length)
        {
            // The first byte is used as the command code and is not counted in the payload; an
            // empty array throws.
            data = new List<byte>(commandData.Skip(1));
        }

        /// <summary>
        ///     Reads the payload from reader.
        /// </summary>
        /// <param name="reader"></param>
        internal override void LoadPayload(CommandReader reader)
        {
            // The loop goes by Capacity, not Count. Loading twice adds bytes after the existing
            // ones, and after the params constructor the capacity matches the copied bytes.
            for (int i = 0; i < data.Capacity; i++)
            {
                data.Add(reader.ReadByte());
            }
        }

        /// <summary>
        ///     Write this instance to writer.
        /// </summary>
        /// <param name="writer"></param>
        protected override void SavePayload(CommandWriter writer)
        {
            foreach (var byt in data)
            {
                writer.Write(byt, 8);
            }
        }
    }
}
