using System;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;

namespace ObroRio.EasyAccess.Communication.Job.SepCommands
{
    /// <summary>
    /// A command to the programming device itself, sent through the search extension code with
    /// its <see cref="SepCommandCode"/> as the first payload byte, as the search responses read it.
    /// </summary>
    public abstract class SepCommand : IJobCommand
    {
        protected SepCommand(SepCommandCode commandCode)
        {
            CommandCode = commandCode;
            Writer = new CommandWriter();
            Writer.Write((int)commandCode, 8);
        }

        /// <summary>
        /// The sub-command.
        /// </summary>
        public SepCommandCode CommandCode { get; }

        /// <inheritdoc />
        public byte OpCode => (byte)ComponentCommandCodes.SepExtensionCommands;

        protected CommandWriter Writer { get; }

        /// <summary>
        /// The payload bytes, sub-command first.
        /// </summary>
        public byte[] BinaryData => Writer.GetBinaryData();

        /// <inheritdoc />
        public string Data => Convert.ToBase64String(BinaryData);

        /// <inheritdoc />
        public int BinarySize => BinaryData.Length;
    }
}
