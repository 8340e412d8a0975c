/*
 * Base type for each encryption mode's settings object. Modes without parameters are shared as
 * static instances of a private subclass, since the base class is abstract, while modes with
 * parameters use derived classes that override ToBytes, whose default is an empty array.
 */
using System;

namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    public abstract class EncryptionSettings
    {
        public static readonly EncryptionSettings
            None = new SimpleEncryptionSettings(EncryptionMode.None),
            RsaRc4 = new SimpleEncryptionSettings(EncryptionMode.RsaRc4),
            AesGrain128 = new SimpleEncryptionSettings(EncryptionMode.AesGrain128),
            DhAesGrain128 = new SimpleEncryptionSettings(EncryptionMode.DhAesGrain128);

        protected EncryptionSettings(EncryptionMode mode)
        {
            Mode = mode;
        }

        public EncryptionMode Mode { get; private set; }

        #region Overrides of Object

        public override string ToString()
        {
            return Mode.ToString();
        }

        #endregion

        public virtual byte[] ToBytes()
        {
            return new byte[0];
        }

        private class SimpleEncryptionSettings : EncryptionSettings
        {
            public SimpleEncryptionSettings(EncryptionMode mode)
                : base(mode)
            {
            }
        }
    }
}
