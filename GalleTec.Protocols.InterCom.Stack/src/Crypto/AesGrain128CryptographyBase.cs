/*
 * Runs the key exchange that gives both ends of a session the same Grain-128 key. The master
 * builds the key request with CreateConnectPdu. The slave answers it in HandleKeyRequest with a
 * fresh random key, encrypted under the subclass's PrivateAesKey. The master decrypts that key in
 * HandleKeyResponse. Both ends then call CreateGrain with the same 16 bytes, so their streams
 * agree only when both hold the same AES key.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;
    using System.Security.Cryptography;

    using NLog;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;
    using GalleTec.Utility.Logging;

    /// <summary>
    /// Key exchange of the AES/Grain-128 modes: the master asks with its mode and settings, the
    /// slave answers with a random Grain-128 key encrypted by the AES key both ends hold, and both
    /// ends then run Grain-128 with that key (its first 12 bytes are the IV).
    /// </summary>
    internal abstract class AesGrain128CryptographyBase : Grain128SessionCryptographyBase
    {
        /// <summary>
        /// One AES block, which is why ECB without padding can carry the key in a single transform.
        /// </summary>
        private const int GrainKeyLength = 16;

        private static readonly Logger Logger = LogHelper.GetLogger<AesGrain128CryptographyBase>();

        protected AesGrain128CryptographyBase(EncryptionSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// This is read again on each CreateAesAlgorithm call, so changes that a subclass
        /// constructor makes to the array, such as the facility-code XOR, take effect.
        /// </summary>
        protected abstract byte[] PrivateAesKey { get; }

        /// <summary>
        /// Single 16 byte blocks, so ECB without padding.
        /// </summary>
        protected SymmetricAlgorithm CreateAesAlgorithm()
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
            // Aes rejects a key that is not 16, 24 or 32 bytes long.
            aes.Key = this.PrivateAesKey;
            return aes;
        }

        public override PacketBuffer CreateConnectPdu()
        {
            var settings = this.Settings.ToBytes();
            // The value is the mode byte followed by the settings bytes, so AppDataLength is their
            // sum; for example, 8 settings bytes give 9.
            var pdu = new PacketBuffer { AppDataLength = 1 + settings.Length, PresentationDataType = (byte)PresentationPduType.KeyRequest };
            // Application data starts right after the serialized header.
            var pos = PacketBuffer.HeaderSerializedLength;
            pdu.RawData[pos++] = (byte)this.Settings.Mode;
            Array.Copy(settings, 0, pdu.RawData, pos, settings.Length);
            // The check byte is computed last, over the fully written PDU.
            pdu.PrsCheckByte = PresentationLayer.ComputeCheckByte(pdu);
            return pdu;
        }

        public override PacketBuffer HandleKeyRequest(PacketBuffer data)
        {
            var key = new byte[GrainKeyLength];
            using (var rng = RandomNumberGenerator.Create())
            {
                // Each key request gets a fresh random key, so no two sessions share a stream key.
                rng.GetBytes(key);
            }

            var response = new PacketBuffer { AppDataLength = GrainKeyLength };
            using (var algorithm = this.CreateAesAlgorithm())
            using (var encrypt = algorithm.CreateEncryptor())
            {
                // The input is exactly one block, so TransformFinalBlock returns exactly 16
                // encrypted bytes.
                var encrypted = encrypt.TransformFinalBlock(key, 0, GrainKeyLength);
                Array.Copy(encrypted, 0, response.RawData, PacketBuffer.HeaderSerializedLength, GrainKeyLength);
            }
            // The slave switches to the new key as soon as it builds the response.
            this.CreateGrain(key, key);
            response.PrsCheckByte = PresentationLayer.ComputeCheckByte(response);
            return response;
        }

        public override Boolean HandleKeyResponse(PacketBuffer data)
        {
            // A response shorter than one block can't be decrypted, and false reports that the
            // exchange failed. Bytes beyond the first 16 are ignored.
            if (data.AppDataLength < GrainKeyLength)
            {
                Logger.Warn("Got short Key Response ({0} bytes)", data.AppDataLength);
                return false;
            }

            byte[] key;
            using (var algorithm = this.CreateAesAlgorithm())
            using (var decrypt = algorithm.CreateDecryptor())
            {
                key = decrypt.TransformFinalBlock(data.RawData, PacketBuffer.HeaderSerializedLength, GrainKeyLength);
            }
            // The master now holds the same 16 bytes that the slave passed to CreateGrain, so both
            // streams line up.
            this.CreateGrain(key, key);
            return true;
        }
    }
}
