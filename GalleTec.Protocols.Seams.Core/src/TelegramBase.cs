/*
 * Base for every telegram: it fixes the command code at construction and leaves each subclass to
 * write and read only its payload, while the serializer adds the code and length.
 */
using System.IO;
using GalleTec.Protocols.Seams.Core.Data;

namespace GalleTec.Protocols.Seams.Core
{
    public abstract class TelegramBase
    {
        public CommandCode CommandCode { get; private set; }

        protected TelegramBase(CommandCode commandCode)
        {
            CommandCode = commandCode;
        }

        internal abstract void SerializePayload(BinaryWriter writer);
        internal abstract void DeserializePayload(BinaryReader reader);

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
