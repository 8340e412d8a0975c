/*
 * Imports version 1.0 and 2.0 host-system XML files into one project through IHostSystemManager.
 * It checks that a file failing the schema, or for version 2.0 its signature, adds nothing, and
 * that a later file can rename and remove doors. It also checks that the exported answer lists the
 * doors and verifies against the test certificate. Each test starts a fresh host and project.
 * Signing.CertificateName is assigned through the type rather than an instance, so Dispose
 * restores the value captured before the constructor changed it.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Microsoft.Extensions.DependencyInjection;
using ObroRio.Common.Cryptography;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;
using ObroRio.OssAccess.Infrastructure.Services;
using Xunit;

namespace OssAccess.Tests;

/// <summary>
/// Host-system files (070) imported into a project and answered, through the manager the module
/// registers. The files are signed with a certificate of the test's own, which it puts into the
/// user's personal store under the name Signing.CertificateName gives, and removes again.
/// </summary>
[Collection(nameof(TestHost))]
public sealed class HostSystemTests : IDisposable
{
    private static readonly XNamespace Oss = "http://oss-so.com";

    private readonly string previousCertificateName = Signing.CertificateName;
    private readonly StoredCertificate certificate = new();
    private readonly IServiceProvider services = TestHost.Start();
    private readonly IHostSystemManager manager;
    private readonly Project project;

    public HostSystemTests()
    {
        Signing.CertificateName = certificate.Name;

        manager = services.GetRequiredService<IHostSystemManager>();
        project = Project.Create("Office", "D325", 2, 1, "Bern", null, null);
        services.GetRequiredService<IProjectService>().Add(project);
    }

    public void Dispose()
    {
        Signing.CertificateName = previousCertificateName;
        certificate.Dispose();
    }

    /// <summary>
    /// Whitespace is kept so that the text signed and later checked matches the file as written.
    /// </summary>
    private static XDocument Load(string name) =>
        XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Data", name), LoadOptions.PreserveWhitespace);

    private static MemoryStream ToStream(XDocument document)
    {
        var stream = new MemoryStream();
        // DisableFormatting saves the text unchanged, because re-indenting a signed document would
        // alter its digest; the stream is then rewound so the manager reads from the start.
        document.Save(stream, SaveOptions.DisableFormatting);
        stream.Position = 0;
        return stream;
    }

    private Task Import(XDocument document) => manager.ImportAsync(ToStream(document), project.Id);

    /// <summary>
    /// Each door is rendered as "site/door name [door groups]", so one assertion compares the whole
    /// state of the project.
    /// </summary>
    private IEnumerable<string> Doors() =>
        services.GetRequiredService<IProjectService>().Get(project.Id).Sites
            .SelectMany(s => s.Components.Select(c => $"{s.OssSiteId}/{c.DoorId} {c.Name} [{string.Join(",", c.DoorGroups)}]"));

    private static XDocument Broken(XDocument document)
    {
        // A text value for the first site id makes the file fail schema validation, which the
        // tests expect to refuse the import before anything is stored.
        document.Descendants(Oss + "SiteId").First().Value = "one";
        return document;
    }

    [Fact]
    public async Task AVersion1FileAddsItsDoorsToTheirSitesAndOneThatFailsTheSchemaIsRefused()
    {
        await Assert.ThrowsAsync<XmlSchemaValidationException>(() => Import(Broken(Load("oss-so-1-0.xml"))));
        Assert.Empty(Doors());

        await Import(Load("oss-so-1-0.xml"));

        Assert.Equal(["1/101 Main entrance [1,2]", "2/201 Garage []"], Doors());
    }

    [Fact]
    public async Task ASecurigateFileIsTakenWithoutItsSignatureAndOneThatFailsTheSchemaIsRefused()
    {
        // A Securigate host signs its version 1.0 file, which the plain schema refuses.
        await Assert.ThrowsAsync<XmlSchemaValidationException>(() => Import(Broken(Load("oss-so-1-0.xml")).SignDocument()));
        Assert.Empty(Doors());

        await Import(Load("oss-so-1-0.xml").SignDocument());

        Assert.Equal(["1/101 Main entrance [1,2]", "2/201 Garage []"], Doors());
    }

    [Fact]
    public async Task AVersion2FileAddsItsDoorsAndOneThatFailsTheSchemaOrItsSignatureIsRefused()
    {
        await Assert.ThrowsAsync<XmlSchemaValidationException>(() => Import(Broken(Load("oss-so-2-0.xml")).SignDocument()));
        // Changing a name after signing breaks the digest. A file signed by a second stored
        // certificate is refused as well, so the check is made against the configured certificate,
        // not against any valid signature.
        var tampered = Load("oss-so-2-0.xml").SignDocument();
        tampered.Descendants(Oss + "Name").First().Value = "Back door";
        await Assert.ThrowsAsync<CryptographicException>(() => Import(tampered));
        XDocument signedByAnother;
        using (var another = new StoredCertificate())
        {
            Signing.CertificateName = another.Name;
            signedByAnother = Load("oss-so-2-0.xml").SignDocument();
            // The name is switched back before the import, so the manager verifies against the
            // test's own certificate.
            Signing.CertificateName = certificate.Name;
        }
        await Assert.ThrowsAsync<CryptographicException>(() => Import(signedByAnother));
        Assert.Empty(Doors());

        await Import(Load("oss-so-2-0.xml").SignDocument());

        Assert.Equal(["1/101 Main entrance [1,2]", "2/201 Garage []"], Doors());
    }

    [Fact]
    public async Task AVersion2FileRemovesTheDoorsItNamesAndTheSitesLeftEmpty()
    {
        await Import(Load("oss-so-2-0.xml").SignDocument());
        var next = Load("oss-so-2-0.xml");
        next.Descendants(Oss + "Name").First().Value = "Front door";
        // The next file renames door 101 and turns the last door addition into a removal. After
        // its import, site 2 is gone because it was left without doors, while site 1 keeps the
        // renamed door.
        next.Descendants(Oss + "DoorAdd").Last().Name = Oss + "DoorRemove";
        services.GetRequiredService<ISiteService>().Add(project.Id, Site.Create(9, "Store"), null, null);

        await Import(next.SignDocument());

        Assert.Equal(["1/101 Front door [1,2]"], Doors());
        // A site that held none of the removed doors stays, though it has no components.
        Assert.Equal([1, 9], services.GetRequiredService<IProjectService>().Get(project.Id).Sites.Select(s => s.OssSiteId));
    }

    [Fact]
    public async Task TheAnswerToAVersion2FileListsItsDoorsAndIsSigned()
    {
        var request = Load("oss-so-2-0.xml").SignDocument();
        await Import(request);
        var answer = new MemoryStream();

        await manager.ExportResultAsync(services.GetRequiredService<IProjectService>().Get(project.Id), ToStream(request), answer);

        answer.Position = 0;
        // PreserveWhitespace keeps the answer exactly as it was signed, so CheckSignature computes
        // the same digest.
        var document = new XmlDocument { PreserveWhitespace = true };
        document.Load(answer);
        Assert.Equal("ConfigurationResult", document.DocumentElement!.LocalName);
        Assert.Equal(["101", "201"], document.GetElementsByTagName("DoorId").Cast<XmlNode>().Select(n => n.InnerText));
        var signature = new SignedXml(document);
        signature.LoadXml((XmlElement)document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]!);
        // Passing true checks only the signature against the certificate's key, not whether the
        // certificate itself is valid.
        Assert.True(signature.CheckSignature(certificate.Certificate, true));
    }

    [Fact]
    public async Task TheAnswerGivesADoorsVersionsSeparatedByCommasAndNoneForADoorWithout()
    {
        var request = Load("oss-so-2-0.xml").SignDocument();
        await Import(request);
        var stored = services.GetRequiredService<IProjectService>().Get(project.Id);
        var door = stored.Sites.SelectMany(s => s.Components).Single(c => c.DoorId == 101);
        // The three versions come back joined by commas in one ManufacturerProductData element;
        // door 201 has no versions, so no second element appears.
        door.Update(101, null, null, null, 5, 20, firmwareVersion: "OLK110", bootloaderVersion: "B 1.2", legicOsVersion: "5.0");
        var answer = new MemoryStream();

        await manager.ExportResultAsync(stored, ToStream(request), answer);

        answer.Position = 0;
        Assert.Equal(["OLK110,B 1.2,5.0"], XDocument.Load(answer).Descendants(Oss + "ManufacturerProductData").Select(e => e.Value));
    }
}
