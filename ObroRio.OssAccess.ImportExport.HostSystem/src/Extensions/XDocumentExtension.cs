using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using ObroRio.Common.Cryptography;
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Extensions;

internal static class XDocumentExtension
{
    public static XDocument SignDocument(this XDocument document)
    {
        var certificate = Signing.CertificateName.ToCertificate();

        // software crypto... see https://msdn2.microsoft.com/en-us/library/ms127038.aspx
        RSA rsa = certificate.GetRSAPrivateKey()!;

        var xmlDocument = new XmlDocument { PreserveWhitespace = true };
        xmlDocument.Load(document.CreateReader());

        // Create a SignedXml object.
        var signedXml = new SignedXml(xmlDocument.DocumentElement!) { SigningKey = rsa };

        if (signedXml.SignedInfo != null)
        {
            signedXml.SignedInfo.SignatureMethod =
                SignedXml.XmlDsigRSASHA1Url; // important otherwise python signxml package cannot verify
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl;
        }

        // Create a reference, defining the URI of the item to be signed.
        // In this case, we are signing the whole document.
        var reference = new Reference
        {
            Uri = string.Empty, // default
            DigestMethod = SignedXml.XmlDsigSHA1Url,
        };

        // The entire document is signed.
        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform(false));
        signedXml.AddReference(reference);

        // Add the certificate to the KeyInfo element of the signature
        var keyInfo = new KeyInfo();
        keyInfo.AddClause(new KeyInfoX509Data(certificate));
        signedXml.KeyInfo = keyInfo;

        // Compute the signature.
        signedXml.ComputeSignature();

        // Append the signature to the document.
        xmlDocument.DocumentElement?.AppendChild(signedXml.GetXml());

        // Save the document to a file.
        using var stream = new MemoryStream();
        xmlDocument.Save(stream);

        stream.Position = 0;

        return XDocument.Load(stream, LoadOptions.PreserveWhitespace);
    }

    public static void VerifySignature(this XDocument document)
    {
        var xmlDocument = new XmlDocument { PreserveWhitespace = true };
        xmlDocument.Load(document.CreateReader());
        var signedXml = new SignedXml(xmlDocument);

        if (xmlDocument.GetElementsByTagName("Signature")[0] is not XmlElement element)
        {
            throw new CryptographicException("Verification failed: No Signature was found in the document.");
        }

        signedXml.LoadXml(element);

        // The signature must be made with the certificate that Signing.CertificateName names, not with
        // any key or certificate that the document carries.
        if (!signedXml.CheckSignature(Signing.CertificateName.ToCertificate(), true))
        {
            throw new CryptographicException("Verification failed: Signature is invalid.");
        }
    }

    public static void Validate(this XDocument document, IReadOnlyList<IValidator> validators)
    {
        for (var i = 0; i < validators.Count; i++)
        {
            var validator = validators[i];

            try
            {
                validator.Validate(document);

                try
                {
                    validator.Transform(document);
                }
                catch (Exception e)
                {
                    throw new TransformException("Error on transform the document", e);
                }

                break;
            }
            catch (Exception e) when (e is not TransformException)
            {
                if (i == validators.Count - 1)
                {
                    throw;
                }
            }
        }
    }

    public static XmlSchema LoadXmlSchema(this string name)
    {
        var assembly = Assembly.GetExecutingAssembly();

        var schemaName = typeof(ImportExportHostSystemModule).Namespace + "." + name;

        var stream = assembly.GetManifestResourceStream(schemaName) ?? throw new FileNotFoundException(name);

        var xmlSchema = XmlSchema.Read(stream, null);

        return xmlSchema ?? throw new XmlSchemaException("Could not read oss-so-1-0.xsd");
    }

    public static void SetNamespaceForElements(this XElement element, XNamespace namespaceUri)
    {
        element.Name = namespaceUri + element.Name.LocalName;

        foreach (var childElement in element.Elements())
        {
            SetNamespaceForElements(childElement, namespaceUri);
        }
    }
}
