/*
 * Abstract contract for per-session presentation-layer protection, with a factory that picks the
 * subclass from the settings' mode. The initiator sends CreateConnectPdu, the responder answers
 * via HandleKeyRequest, and the initiator completes with HandleKeyResponse. After that, Encode and
 * Decode run on each outgoing and incoming packet.
 */
namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using System;

    using GalleTec.Protocols.InterCom.Net;
    using GalleTec.Protocols.InterCom.Net.Presentation;

    internal abstract class SessionCryptographyBase
    {
        protected SessionCryptographyBase(EncryptionSettings settings)
        {
            this.Settings = settings;
        }

        public EncryptionSettings Settings { get; private set; }

        public static SessionCryptographyBase Create(EncryptionSettings settings)
        {
            switch (settings.Mode)
            {
                case EncryptionMode.None:
                    return new NoCryptography(settings);
                case EncryptionMode.RsaRc4:
                    return new RsaRc4Cryptography(settings);
                case EncryptionMode.AesGrain128:
                    return new AesGrain128Cryptography(settings);
                case EncryptionMode.AesGrain128Fc:
                    // This mode needs an AesGrain128FcSettings instance, or the cast throws.
                    return new AesGrain128FcCryptography((AesGrain128FcSettings)settings);
                case EncryptionMode.DhAesGrain128:
                    return new DhAesGrain128Cryptography(settings);
                case EncryptionMode.AesGrain128Oss:
                    // This mode needs an AesGrain128OssSettings instance, or the cast throws.
                    return new AesGrain128OssCryptography((AesGrain128OssSettings)settings);
                default:
                    // Any mode not listed here throws.
                    throw new ArgumentOutOfRangeException("mode");
            }
        }

        public abstract PacketBuffer CreateConnectPdu();

        /// <summary>
        /// Returns the reply PDU; NoCryptography returns null.
        /// </summary>
        public abstract PacketBuffer HandleKeyRequest(PacketBuffer data);

        public abstract Boolean HandleKeyResponse(PacketBuffer data);

        /// <summary>
        /// Protects the packet in place and returns the PDU type to send it as.
        /// </summary>
        public abstract PresentationPduType Encode(PacketBuffer data);

        /// <summary>
        /// False means the packet must be rejected.
        /// </summary>
        public abstract Boolean Decode(PacketBuffer data);
    }
}
