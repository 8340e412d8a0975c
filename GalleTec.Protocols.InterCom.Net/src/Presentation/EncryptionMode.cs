namespace GalleTec.Protocols.InterCom.Net.Presentation
{
    /// <summary>
    /// Values are implicit, starting at None = 0; inserting or reordering members changes every
    /// later number.
    /// </summary>
    public enum EncryptionMode
    {
        /// <summary>
        /// Encryption disabled.
        /// </summary>
        None,
        /// <summary>
        /// 1024 RSA signature with RC4 encryption.
        /// </summary>
        RsaRc4,
        /// <summary>
        /// 128 bit AES signature with GRAIN-128 encryption.
        /// </summary>
        AesGrain128, 
        /// <summary>
        /// Fc field mode
        /// </summary>
        AesGrain128Fc,
        /// <summary>
        /// Oss Mode
        /// </summary>
        AesGrain128Oss, 
        /// <summary>
        /// 192 bit AES and 128 bit Diffie-Hellman shared secret with GRAIN-128 encryption.
        /// </summary>
        DhAesGrain128,
    }
}
