/*
 * Runs a 32-bit Diffie-Hellman exchange, then seeds the Grain-128 session. The constructor draws a
 * random private exponent, and CreateConnectPdu sends the mode, prime, generator and
 * generator^exponent mod prime. HandleKeyResponse then takes the server's public value, raises it
 * to the same exponent, and expands the shared value into an AES key with a CRC-16 chain. That key
 * decrypts the next 16-byte key, which becomes both the Grain key and IV. PrivateAesKey holds
 * zeros until HandleKeyResponse has run.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;
    using System.Security.Cryptography;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;

    internal class DhAesGrain128Cryptography : AesGrain128CryptographyBase
    {
        private const int KEY_LENGTH = 16;

        private readonly uint privateKey;

        private const uint prime = 4129566653U;
        private const uint generator = 2934276209U;

        protected override byte[] PrivateAesKey
        {
            get { return this.privateAesKey; }
        }

        /// <summary>
        /// Overwritten in place by GenerateAesKey, so the array returned by PrivateAesKey changes
        /// after a key response.
        /// </summary>
        private byte[] privateAesKey = new byte[KEY_LENGTH];

        public DhAesGrain128Cryptography(EncryptionSettings settings)
                : base(settings)
        {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                do
                {
                    rng.GetBytes(bytes);
                    // Clearing the top bit keeps the exponent below 2^31, and the loop redraws 0
                    // and 1.
                    this.privateKey = BitConverter.ToUInt32(bytes, 0) & 0x7FFFFFFF;
                }
                while (this.privateKey <= 1);
            }
            while (this.privateKey > 4129566651U)
            {
                this.privateKey /= 2;
            }
        }

        private void GenerateAesKey(uint seed)
        {
            Array.Clear(this.privateAesKey, 0, KEY_LENGTH);
            // Little-endian on usual platforms, the seed lands in bytes 1 to 4. The CRC writes
            // below then overwrite every seed byte, but each one first feeds at least one CRC.
            Array.Copy(BitConverter.GetBytes(seed), 0, this.privateAesKey, 1, 4);
            // Bytes 0 and 1 become the CRC of the four seed bytes, replacing the first seed byte.
            Array.Copy(BitConverter.GetBytes(this.CalculateCRC16(BitConverter.GetBytes(seed))), 0, this.privateAesKey, 0, 2);
            for (int i = 1; i < 8; i++)
            {
                // Each round takes the CRC over all 16 key bytes, so each new pair depends on the
                // pairs before it. Round i writes bytes 2i and 2i+1, so rounds 1 to 7 fill bytes 2
                // to 15.
                Array.Copy(BitConverter.GetBytes(this.CalculateCRC16(this.privateAesKey)), 0, this.privateAesKey, i * 2, 2);
            }
        }

        /// <summary>
        /// Reflected CRC-16 with polynomial 0x8408, start value 0xFFFF and no final XOR, one bit at
        /// a time, low bit first.
        /// </summary>
        private ushort CalculateCRC16(byte[] buf)
        {
            ushort i, j;
            int iCrc = 0xFFFF;
            for (i = 0; i < buf.Length; i += 1)
            {
                iCrc ^= buf[i];
                for (j = 0; j < 8; j += 1)
                {
                    if ((iCrc & 0x0001) == 1)
                    {
                        iCrc = (iCrc >> 1) ^ 0x8408;
                    }
                    else
                    {
                        iCrc >>= 1;
                    }
                }
            }
            return (ushort)iCrc;
        }

        /// <summary>
        /// Square-and-multiply: products of two values below the modulus fit in a ulong before
        /// reduction. Example: 3^5 mod 7 gives result 3, then base 2, then base 4, then result 3*4
        /// mod 7 = 5.
        /// </summary>
        private uint PowerModulo(ulong baseNumber, uint exp, uint modulo)
        {
            ulong result = 1;
            baseNumber %= modulo;
            // A base that is a multiple of the modulus returns 0 even when exp is 0.
            if (baseNumber == 0)
            {
                return 0;
            }
            while (exp > 0)
            {
                if ((exp % 2) == 1)
                {
                    result = result * baseNumber % modulo;
                }
                exp /= 2;
                baseNumber = baseNumber * baseNumber % modulo;
            }
            return (uint)result;
        }

        public override Boolean HandleKeyResponse(PacketBuffer data)
        {
            // The server's public value is read at byte 29 and the encrypted next key at byte 13.
            uint serverPublicKey = BitConverter.ToUInt32(data.RawData, 29);
            uint seed = PowerModulo(serverPublicKey, this.privateKey, prime);
            this.GenerateAesKey(seed);
            using (SymmetricAlgorithm algorithm = this.CreateAesAlgorithm())
            {
                byte[] nextKey;
                using (ICryptoTransform decrypt = algorithm.CreateDecryptor())
                {
                    // Exactly one 16-byte block is decrypted with the AES key just derived.
                    nextKey = decrypt.TransformFinalBlock(data.RawData, 13, KEY_LENGTH);
                }
                // The decrypted block is the Grain key, and its first 12 bytes the IV. CreateGrain
                // then clears the array.
                this.CreateGrain(nextKey, nextKey);
            }
            return true;
        }

        public override PacketBuffer CreateConnectPdu()
        {
            uint clientKey = PowerModulo(generator, this.privateKey, prime);
            PacketBuffer pdu = new PacketBuffer
            {
                AppDataLength = (3 * 4) + 1,
                PresentationDataType = (byte)PresentationPduType.KeyRequest
            };
            int pos = PacketBuffer.HeaderSerializedLength;
            pdu.RawData[pos++] = (byte)Settings.Mode;
            Array.Copy(BitConverter.GetBytes(prime), 0, pdu.RawData, pos, 4);
            pos += 4;
            Array.Copy(BitConverter.GetBytes(generator), 0, pdu.RawData, pos, 4);
            pos += 4;
            Array.Copy(BitConverter.GetBytes(clientKey), 0, pdu.RawData, pos, 4);
            // The check byte is computed last, over the finished payload.
            pdu.PrsCheckByte = PresentationLayer.ComputeCheckByte(pdu);
            return pdu;
        }
    }
}
