using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace OssAccess.Tests;

/// <summary>
/// A self-signed certificate of the test's own, with its private key, in the current user's
/// personal store under a name of its own; Dispose takes it out again.
/// </summary>
internal sealed class StoredCertificate : IDisposable
{
    public StoredCertificate()
    {
        Name = "OssAccess Tests " + Guid.NewGuid().ToString("N");
        using var rsa = RSA.Create(2048);
        using var created = new CertificateRequest("CN=" + Name, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        Certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(Certificate);
    }

    public string Name { get; }

    public X509Certificate2 Certificate { get; }

    public void Dispose()
    {
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Remove(Certificate);
        Certificate.Dispose();
    }
}
