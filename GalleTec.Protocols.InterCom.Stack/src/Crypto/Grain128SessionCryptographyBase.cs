/*
 * Grain-128 stream-cipher session layer. CreateGrain gives each direction its own Grain128 built
 * from the same key and IV, so sent and received streams keep separate keystream positions. Encode
 * zeroes the check byte and encrypts it with the application data. Decode decrypts and accepts a
 * packet only when that byte comes back as zero.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;
    using System.Linq;

    using NLog;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;
    using GalleTec.Protocols.InterCom.Net.Utilities;
    using GalleTec.Utility.Logging;

    internal abstract class Grain128SessionCryptographyBase : RandomSessionCryptographyBase
    {
        private static readonly Logger Logger = LogHelper.GetLogger<Grain128SessionCryptographyBase>();

        protected Grain128SessionCryptographyBase(EncryptionSettings settings)
            : base(settings)
        {
        }

        protected Grain128 GrainSend { get; private set; }

        protected Grain128 GrainReceive { get; private set; }

        protected void CreateGrain(byte[] key, byte[] iv)
        {
            // Only the first 12 bytes serve as IV; a shorter array gives a shorter IV.
            iv = iv.Take(12).ToArray();
            this.GrainSend = new Grain128(key, iv);
            this.GrainReceive = new Grain128(key, iv);
            // The caller's key array is wiped once both ciphers are built.
            Array.Clear(key, 0, key.Length);
        }

        public override PresentationPduType Encode(PacketBuffer data)
        {
            data.PrsCheckByte = 0;
            // One byte beyond the application data is transformed, which Decode expects to decrypt
            // to the zero check byte.
            this.GrainSend.Transform(data.RawData, PacketBuffer.HeaderSerializedLength, data.AppDataLength + 1);
            return PresentationPduType.Crypto;
        }

        public override Boolean Decode(PacketBuffer data)
        {
            // Stays null until a key exchange has called CreateGrain.
            if (this.GrainReceive == null)
            {
                Logger.Warn("Got unexpected crypto message");
                return false;
            }
            this.GrainReceive.Transform(data.RawData, PacketBuffer.HeaderSerializedLength, data.AppDataLength + 1);
            if (data.PrsCheckByte != 0)
            {
                Logger.Warn("Got bad Check Byte (Grain-128 Zero)");
                return false;
            }
            return true;
        }
    }
}
