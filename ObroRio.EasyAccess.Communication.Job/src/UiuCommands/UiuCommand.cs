using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// A command to a lock interface unit, sent inside a
    /// <see cref="VntCommands.UiuContainerCommand"/>: its code, then the payload the subclass writes.
    /// </summary>
    public abstract class UiuCommand
    {
        protected UiuCommand(UiuCommandCodes commandCode)
        {
            CommandCode = commandCode;
            Writer = new CommandWriter();
        }

        /// <summary>
        /// The command code.
        /// </summary>
        public UiuCommandCodes CommandCode { get; }

        protected CommandWriter Writer { get; }

        /// <summary>
        /// The payload, without the command code.
        /// </summary>
        public byte[] BinaryData => Writer.GetBinaryData();
    }
}
