/*
 * Wraps one Rijndael cipher in CBC mode with a 128-bit key and 128-bit block. The constructor
 * starts with the static base key. SetSessionKey then replaces it with a key mixed from
 * caller-supplied random bytes, the base key and FacilityCode, so FacilityCode must be set before
 * that call. Encrypt and Decrypt each create a fresh transform from the current key and IV. The
 * instance owns the algorithm until Dispose.
 */
using System;
using System.Security.Cryptography;

namespace GalleTec.Protocols.SepProtocol.Core
{
    public sealed class FocusProCryptography : IDisposable
    {
        /// <summary>
        /// Static base key: it is the key in force until SetSessionKey runs and it supplies five
        /// bytes of every session key.
        /// </summary>
        private static readonly byte[] _privateAesKey = new byte[16]
        {
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0,
            (byte) 0
        };

        private readonly SymmetricAlgorithm _algorithm;

        public byte[] Key
        {
            get => this._algorithm.Key;
            set => this._algorithm.Key = value;
        }

        public ushort FacilityCode { get; set; }

        public FocusProCryptography()
        {
            this._algorithm = (SymmetricAlgorithm)Rijndael.Create();
            this._algorithm.Mode = CipherMode.CBC;
            // With zero padding, Encrypt pads the data to a multiple of 16 bytes and Decrypt
            // returns the padded length, so trailing zero bytes in the plaintext can't be told
            // apart from padding.
            this._algorithm.Padding = PaddingMode.Zeros;
            this._algorithm.KeySize = 128;
            this._algorithm.BlockSize = 128;
            this._algorithm.FeedbackSize = 128;
            this._algorithm.Key = FocusProCryptography._privateAesKey;
            // The IV is 16 zero bytes and nothing here changes it, so every Encrypt call starts
            // the CBC chain from the same state.
            this._algorithm.IV = new byte[16];
            this.FacilityCode = (ushort)5555;
        }

        public void Dispose() => this._algorithm.Dispose();

        private byte[] GenerateSessionKey(byte[] randomPart)
        {
            if (randomPart == null)
                throw new ArgumentNullException(nameof(randomPart));
            // randomPart must hold at least 8 bytes (indices 0 to 7). Its bytes are interleaved
            // with base-key bytes and the two FacilityCode bytes, with the high byte at position 5
            // and the low byte at position 13.
            return new byte[16]
            {
                randomPart[5],
                FocusProCryptography._privateAesKey[13],
                randomPart[1],
                randomPart[3],
                FocusProCryptography._privateAesKey[3],
                (byte) ((uint) this.FacilityCode >> 8),
                randomPart[7],
                FocusProCryptography._privateAesKey[8],
                randomPart[4],
                FocusProCryptography._privateAesKey[10],
                randomPart[0],
                randomPart[6],
                FocusProCryptography._privateAesKey[4],
                (byte) ((uint) this.FacilityCode & (uint) byte.MaxValue),
                FocusProCryptography._privateAesKey[1],
                randomPart[2]
            };
        }

        public byte[] Encrypt(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            byte[] destinationArray = (byte[])null;
            using (ICryptoTransform cryptoTransform = this._algorithm.CreateEncryptor())
                destinationArray = cryptoTransform.TransformFinalBlock(data, 0, data.Length);
            return destinationArray;
        }

        public byte[] Decrypt(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            byte[] destinationArray = (byte[])null;
            using (ICryptoTransform cryptoTransform = this._algorithm.CreateDecryptor())
                destinationArray = cryptoTransform.TransformFinalBlock(data, 0, data.Length);
            return destinationArray;
        }

        public void SetSessionKey(byte[] randomPart)
        {
            if (randomPart == null)
                throw new ArgumentNullException(nameof(randomPart));
            // The Key setter writes straight to the algorithm, so every later Encrypt or Decrypt
            // uses the session key.
            this.Key = this.GenerateSessionKey(randomPart);
        }
    }
}
