using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ObroRio.Common.Cryptography
{
    public static class CertificateExtensions
    {
        /// <summary>
        /// Finds a certificate by its subject name in the personal store of the current user,
        /// preferring one that holds its private key.
        /// </summary>
        public static X509Certificate2 ToCertificate(this string certificateName)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);

                var certificates = store.Certificates
                                        .Find(X509FindType.FindBySubjectName, certificateName, false)
                                        .Cast<X509Certificate2>()
                                        .OrderByDescending(c => c.HasPrivateKey)
                                        .ToList();

                return certificates.FirstOrDefault()
                       ?? throw new CryptographicException("Certificate " + certificateName + " not found");
            }
        }
    }
}
