namespace ObroRio.Common.Cryptography
{
    public static class Signing
    {
        /// <summary>
        /// Subject name of the certificate, with its private key, that signs exported XML files.
        /// </summary>
        public static string CertificateName { get; set; } = "ObroRio Signing";
    }
}
