namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;

    using GalleTec.Protocols.InterCom.Net.Presentation;

    internal class AesGrain128Cryptography : AesGrain128CryptographyBase
    {
        /// <summary>
        /// The AES key that both ends of an AES/Grain-128 session hold. The devices' own key is not
        /// part of this source; this one lets two stacks built from it talk to each other.
        /// </summary>
        private static readonly byte[] SharedAesKey =
        {
            0x3A, 0x91, 0x5C, 0xE7, 0x08, 0xB4, 0x62, 0xDF, 0x17, 0xA9, 0x4E, 0xC3, 0x75, 0x2B, 0xF0, 0x86
        };

        private readonly byte[] privateAesKey;

        public AesGrain128Cryptography(EncryptionSettings settings)
            : base(settings)
        {
            this.privateAesKey = (byte[])SharedAesKey.Clone();
        }

        protected override byte[] PrivateAesKey
        {
            get { return this.privateAesKey; }
        }
    }
}
