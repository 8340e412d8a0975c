/*
 * Checks that the string extension ToCertificate finds a certificate in the current user's
 * personal store by the name it was issued to. It also checks that the certificate's private key
 * unwraps an AES key wrapped by RSA PKCS#1 key exchange, and that the unwrapped key decrypts CBC
 * data. The certificate stays in the store only for the test and is removed in finally.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ObroRio.Common.Cryptography;
using Xunit;

namespace GalleTec.Tests.Common;

public class CryptographyTests
{
    [Fact]
    public void ToCertificate_FindsTheKeyThatUnwrapsAnAesKeyAsTheUpdateFilesCarryIt()
    {
        // A fresh name per run stops a leftover certificate from an earlier run from matching.
        var name = "ObroRio Test " + Guid.NewGuid().ToString("N");
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=" + name, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var created = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        // The certificate is reloaded from PFX with PersistKeySet, so its private key stays
        // reachable once the certificate sits in the store.
        using var stored = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(stored);
        try
        {
            // Written as the update files are: an AES key wrapped with the certificate's public key.
            using var aes = Aes.Create();
            var wrappedKey = new RSAPKCS1KeyExchangeFormatter(created.GetRSAPublicKey()!).CreateKeyExchange(aes.Key);
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes("<DoComponentJob />"), aes.IV);

            // Read as FileCryptoBase reads them, with the certificate found by its name.
            var privateKey = name.ToCertificate().GetRSAPrivateKey()!;
            var key = new RSAPKCS1KeyExchangeDeformatter(privateKey).DecryptKeyExchange(wrappedKey);
            using var decryptor = Aes.Create();
            decryptor.Key = key;
            Assert.Equal("<DoComponentJob />", Encoding.UTF8.GetString(decryptor.DecryptCbc(cipher, aes.IV)));

            // A name with no certificate throws CryptographicException.
            Assert.Throws<CryptographicException>(() => ("ObroRio Missing " + Guid.NewGuid().ToString("N")).ToCertificate());
        }
        finally
        {
            store.Remove(stored);
        }
    }
}
