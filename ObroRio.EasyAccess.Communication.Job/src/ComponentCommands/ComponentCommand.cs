using System;
using System.Xml.Linq;
using GalleTec.Protocols.Utility;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// A command to a component: the operation code and the payload that the subclass writes,
    /// sent as is by the programming device or packed into a job block of a mutation medium.
    /// </summary>
    public abstract class ComponentCommand : IJobComponentCommand
    {
        /// <param name="mediumCompatible">Whether a mutation medium may carry the command.</param>
        protected ComponentCommand(bool mediumCompatible)
        {
            MediumCompatible = mediumCompatible;
            Writer = new CommandWriter();
        }

        /// <inheritdoc />
        public abstract byte OpCode { get; }

        /// <summary>
        /// Whether the command can be stored on a mutation medium and run by the component later.
        /// </summary>
        public bool MediumCompatible { get; }

        /// <summary>
        /// The payload, without the operation code.
        /// </summary>
        protected CommandWriter Writer { get; }

        /// <inheritdoc />
        public byte[] BinaryData => Writer.GetBinaryData();

        /// <inheritdoc />
        public string Data => Convert.ToBase64String(BinaryData);

        /// <inheritdoc />
        public int BinarySize => BinaryData.Length;

        /// <summary>
        /// The command as the element the programming device reads: the code in the Command
        /// attribute, the base64 payload as the value.
        /// </summary>
        public string EncodeCommand()
        {
            return new XElement("ComponentCommand", new XAttribute("Command", OpCode)) { Value = Data }.ToString();
        }

        /// <summary>
        /// Reads back a command stored by <see cref="EncodeCommand"/>. Stored commands were
        /// generated for a mutation medium, so they count as medium compatible.
        /// </summary>
        public static ComponentCommand DecodeCommand(XElement element)
        {
            return new StoredCommand((byte)(int)element.Attribute("Command"), Convert.FromBase64String(element.Value));
        }

        private sealed class StoredCommand : ComponentCommand
        {
            private readonly byte opCode;

            public StoredCommand(byte opCode, byte[] data) : base(true)
            {
                this.opCode = opCode;
                Writer.Write(data);
            }

            public override byte OpCode => opCode;
        }
    }
}
