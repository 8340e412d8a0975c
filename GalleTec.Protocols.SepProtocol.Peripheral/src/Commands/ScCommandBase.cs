/*
 * Shared payload for the Sc commands: a LockCode written and read as one 16-bit field, while each
 * subclass supplies only its command code through the constructor.
 */
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    public abstract class ScCommandBase : PeripheralCommandBase
    {
        protected ScCommandBase(CommandCode responseCode) : base(responseCode, 3)
        { }

        public int LockCode { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            LockCode = reader.ReadInt(16);
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write(LockCode, 16);
        }
    }
}
