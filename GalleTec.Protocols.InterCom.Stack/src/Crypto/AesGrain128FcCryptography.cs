namespace GalleTec.Protocols.InterCom.Stack.Crypto
{
    using GalleTec.Protocols.InterCom.Net.Presentation;

    /// <summary>
    /// AES/Grain-128 whose AES key carries the Security Code (facility and system code), so only
    /// ends with the same code agree on the Grain-128 key. The key request carries the settings
    /// (codes and wake-up constant).
    /// </summary>
    internal class AesGrain128FcCryptography : AesGrain128Cryptography
    {
        public AesGrain128FcCryptography(AesGrain128FcSettings settings)
            : base(settings)
        {
            this.PrivateAesKey[0] ^= (byte)(settings.FacilityCode & 0xFF);
            this.PrivateAesKey[1] ^= (byte)(settings.FacilityCode >> 8);
            this.PrivateAesKey[2] ^= settings.SystemCode;
        }
    }
}
