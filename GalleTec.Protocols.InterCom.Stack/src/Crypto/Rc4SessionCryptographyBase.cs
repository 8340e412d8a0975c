/*
 * RC4 stream-cipher session layer. CreateRc4 builds separate send and receive ciphers from one key
 * and then wipes the key. Encode zeroes the check byte and encrypts it with the application data.
 * Decode decrypts and rejects the packet unless that byte comes back as zero.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;

    using NLog;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;
    using GalleTec.Protocols.InterCom.Net.Utilities;
    using GalleTec.Utility.Logging;

    internal abstract class Rc4SessionCryptographyBase : RandomSessionCryptographyBase
    {
        private static readonly Logger Logger = LogHelper.GetLogger<Rc4SessionCryptographyBase>();

        protected Rc4SessionCryptographyBase(EncryptionSettings settings)
                : base(settings)
        {
        }

        protected Rc4 Rc4Send { get; private set; }

        protected Rc4 Rc4Receive { get; private set; }

        protected void CreateRc4(byte[] key)
        {
            this.Rc4Send = new Rc4(key);
            this.Rc4Receive = new Rc4(key);
            // The key is cleared only after both Rc4 instances have been built from it.
            Array.Clear(key, 0, key.Length);
        }

        public override PresentationPduType Encode(PacketBuffer data)
        {
            data.PrsCheckByte = 0;
            // The range covers the application data plus one byte, the check byte zeroed above.
            this.Rc4Send.Transform(data.RawData, PacketBuffer.HeaderSerializedLength, data.AppDataLength + 1);
            return PresentationPduType.Crypto;
        }

        public override Boolean Decode(PacketBuffer data)
        {
            // Null until a key exchange has called CreateRc4.
            if (this.Rc4Receive == null)
            {
                Logger.Warn("Got unexpected crypto message");
                return false;
            }
            this.Rc4Receive.Transform(data.RawData, PacketBuffer.HeaderSerializedLength, data.AppDataLength + 1);
            if (data.PrsCheckByte != 0)
            {
                Logger.Warn("Got bad Check Byte (RC-4 Zero)");
                return false;
            }
            return true;
        }
    }
}
