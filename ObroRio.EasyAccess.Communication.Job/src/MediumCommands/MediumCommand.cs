using System;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands
{
    /// <summary>
    /// A command to a medium. FocusPro commands go through the medium extension code and write
    /// their sub-command as the first payload byte; Vision commands have codes of their own.
    /// </summary>
    public abstract class MediumCommand : IJobCommand
    {
        protected MediumCommand()
        {
            Writer = new CommandWriter();
        }

        /// <inheritdoc />
        public virtual byte OpCode => (byte)ComponentCommandCodes.MediumExtensionCommands;

        /// <summary>
        /// The payload, without the operation code.
        /// </summary>
        protected CommandWriter Writer { get; }

        /// <summary>
        /// The payload bytes.
        /// </summary>
        public byte[] BinaryData => Writer.GetBinaryData();

        /// <inheritdoc />
        public string Data => Convert.ToBase64String(BinaryData);

        /// <inheritdoc />
        public int BinarySize => BinaryData.Length;
    }
}
