/*
 * Sets up RC4 through RSA key transport. The initiator's CreateConnectPdu makes a fresh RSA key
 * pair, keeps its private parameters, and sends the mode byte and public CSP blob as a KeyRequest.
 * The responder's HandleKeyRequest encrypts 8 random bytes to that public key with PKCS#1 v1.5
 * padding and returns the ciphertext. HandleKeyResponse decrypts them with the stored private key.
 * Both sides append the same 8 fixed bytes to make a 16-byte RC4 key.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;
    using System.Security.Cryptography;

    using NLog;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;
    using GalleTec.Utility.Logging;

    internal class RsaRc4Cryptography : Rc4SessionCryptographyBase
    {
        private static readonly Logger Logger = LogHelper.GetLogger<RsaRc4Cryptography>();
        private static readonly byte[] Rc4FixedBytes = { 0x02, 0x88, 0xA0, 0x56, 0x97, 0x74, 0x57, 0x45 };

        private RSAParameters? rsaKey;

        public RsaRc4Cryptography(EncryptionSettings settings)
            : base(settings)
        {
        }

        public override PacketBuffer CreateConnectPdu()
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // The private parameters must outlive the provider, since HandleKeyResponse needs
                // them to decrypt the peer's reply.
                this.rsaKey = rsa.ExportParameters(true);
                byte[] blob = rsa.ExportCspBlob(false);
                PacketBuffer pdu = new PacketBuffer { AppDataLength = 1 + blob.Length, PresentationDataType = (byte)PresentationPduType.KeyRequest };
                int pos = PacketBuffer.HeaderSerializedLength;
                pdu.RawData[pos++] = (byte)this.Settings.Mode;
                Array.Copy(blob, 0, pdu.RawData, pos, blob.Length);
                pdu.PrsCheckByte = PresentationLayer.ComputeCheckByte(pdu);
                return pdu;
            }
        }

        public override PacketBuffer HandleKeyRequest(PacketBuffer data)
        {
            PacketBuffer result = new PacketBuffer();
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // AppDataLength minus the leading mode byte gives the blob length.
                byte[] blob = new byte[data.AppDataLength - 1];
                Array.Copy(data.RawData, PacketBuffer.HeaderSerializedLength + 1, blob, 0, blob.Length);
                rsa.ImportCspBlob(blob);
                byte[] random = new byte[8];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(random);
                }
                // False selects PKCS#1 v1.5 padding, which the Decrypt call in HandleKeyResponse
                // also uses.
                byte[] encrypted = rsa.Encrypt(random, false);
                this.CreateRc4WithFixed(random);
                result.AppDataLength = encrypted.Length;
                Array.Copy(encrypted, 0, result.RawData, PacketBuffer.HeaderSerializedLength, encrypted.Length);
            }
            result.PrsCheckByte = PresentationLayer.ComputeCheckByte(result);
            return result;
        }

        public override Boolean HandleKeyResponse(PacketBuffer data)
        {
            // Only set once CreateConnectPdu has run on this instance.
            if (!this.rsaKey.HasValue)
            {
                Logger.Warn("Got unexpected Key Response (no RSA)");
                return false;
            }
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(this.rsaKey.Value);
                byte[] encrypted = new byte[data.AppDataLength];
                Array.Copy(data.RawData, PacketBuffer.HeaderSerializedLength, encrypted, 0, encrypted.Length);
                byte[] random = rsa.Decrypt(encrypted, false);
                this.CreateRc4WithFixed(random);
            }
            return true;
        }

        private void CreateRc4WithFixed(byte[] random)
        {
            // 8 random bytes plus 8 fixed bytes give a 16-byte key.
            byte[] key = new byte[random.Length + RsaRc4Cryptography.Rc4FixedBytes.Length];
            Array.Copy(random, key, random.Length);
            Array.Copy(RsaRc4Cryptography.Rc4FixedBytes, 0, key, random.Length, RsaRc4Cryptography.Rc4FixedBytes.Length);
            this.CreateRc4(key);
            // CreateRc4 has already cleared the combined key; this also wipes the random bytes.
            Array.Clear(random, 0, random.Length);
        }
    }
}
