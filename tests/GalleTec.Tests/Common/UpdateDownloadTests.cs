/*
 * Drives the update download module end to end against a small HTTP server on the loopback address
 * and a temporary folder. The constructor joins UpdateDownloadModule with a FilePersistenceService
 * on that folder. The tests resolve IUpdateDownloadManager to fetch and validate lists and
 * download files, IUpdateStore to read back what was kept, and FileStorageAdapter to read the same
 * folder directly. List builds an update list, and UpdateServer answers requests from its Files
 * map. xUnit creates a new instance per test, so each test has its own folder and server, which
 * Dispose removes.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Schema;
using Autofac;
using ObroRio.Common.Persistence;
using ObroRio.Common.Persistence.Storage;
using ObroRio.Common.UpdateDownload;
using ObroRio.Common.UpdateDownload.Download;
using ObroRio.Common.UpdateDownload.Store;
using Xunit;

namespace GalleTec.Tests.Common;

public sealed class UpdateDownloadTests : IDisposable
{
    private static readonly byte[] Firmware = Encoding.ASCII.GetBytes("firmware 2.1");

    private readonly string root = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
    private readonly UpdateServer server = new UpdateServer();
    private readonly IContainer container;

    public UpdateDownloadTests()
    {
        // Joined as the program joins it: the module, with the persistence service on a folder.
        var builder = new ContainerBuilder();
        builder.RegisterModule<UpdateDownloadModule>();
        builder.RegisterInstance(new FilePersistenceService(root)).As<IPersistenceService>();
        container = builder.Build();
    }

    private IUpdateDownloadManager Manager => container.Resolve<IUpdateDownloadManager>();

    /// <summary>
    /// A null components argument puts in the default OLK 2.1 component with the given MD5.
    /// string.Empty gives a list with no components, in which case md5 is not used.
    /// </summary>
    private static string List(string md5, string components = null) =>
        "<OnlineUpdateList Version=\"3\">" + (components ??
        "<Component Type=\"OLK\" LegicVersion=\"OS 3.1\"><Software Name=\"OLK 2.1\" Version=\"2.1\">" +
        $"<File Uri=\"files/olk.bin\" Filename=\"olk.bin\" MD5=\"{md5}\" />" +
        "<SupportedVersions Minimum=\"1.0\" Maximum=\"2.0\" /></Software></Component>") +
        "</OnlineUpdateList>";

    /// <summary>
    /// Produces lower-case hex, the form the lists carry, such as '00ff'.
    /// </summary>
    private static string Md5(byte[] data) => Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();

    [Fact]
    public async Task GetAvailableUpdates_ValidatesTheListAndReadsItsItems()
    {
        server.Files["updates/list.xml"] = Encoding.UTF8.GetBytes(List("00ff"));

        var list = await Manager.GetAvailableUpdatesAsync(new Uri(server.BaseUri, "updates/list.xml"));

        Assert.Equal(3, list.Version);
        var component = Assert.Single(list.Components);
        Assert.Equal(("OLK", "OS 3.1"), (component.Type, component.LegicVersion));
        var version = Assert.Single(component.Versions);
        Assert.Equal(("OLK 2.1", "2.1"), (version.Name, version.Version));
        var file = Assert.Single(version.Files);
        // The file's relative Uri resolves against the list's address: 'files/olk.bin' under
        // 'updates/list.xml' becomes 'updates/files/olk.bin'.
        Assert.Equal(new Uri(server.BaseUri, "updates/files/olk.bin"), file.Uri);
        Assert.Equal(("olk.bin", "00ff"), (file.Filename, file.Md5));
        var range = Assert.Single(version.SupportedVersions);
        Assert.Equal(("1.0", "2.0"), (range.Minimum, range.Maximum));
    }

    [Fact]
    public async Task GetAvailableUpdates_RefusesAListThatFailsTheSchema()
    {
        // Dropping the MD5 attribute is enough for the schema to reject the list.
        server.Files["list.xml"] = Encoding.UTF8.GetBytes(List("00ff").Replace(" MD5=\"00ff\"", ""));

        await Assert.ThrowsAsync<XmlSchemaValidationException>(() => Manager.GetAvailableUpdatesAsync(new Uri(server.BaseUri, "list.xml")));
    }

    [Fact]
    public async Task DownloadUpdates_KeepsTheVersionWhereStoreAndStorageFindIt()
    {
        server.Files["list.xml"] = Encoding.UTF8.GetBytes(List(Md5(Firmware)));
        server.Files["files/olk.bin"] = Firmware;
        server.Files["release_notes.xml"] = Encoding.UTF8.GetBytes("<ReleaseNotes><ReleaseNote><Types><Type>OLK</Type></Types><Date>2024-05-02T00:00:00</Date>" +
            "<Title><DE>Neu</DE><EN>New</EN></Title><Version>2.1</Version></ReleaseNote></ReleaseNotes>");
        // One manager instance serves both downloads below, so the handler sees every raise of the
        // event.
        var manager = Manager;
        var downloaded = 0;
        manager.NewUpdatesDownloaded += (s, e) => downloaded++;

        await manager.DownloadUpdatesAsync(new Uri(server.BaseUri, "list.xml"));

        var local = await container.Resolve<IUpdateStore>().GetLocalUpdatesAsync();
        var component = Assert.Single(local.Updates.Components);
        Assert.Equal(("OLK", "OS 3.1"), (component.Name, component.LegicVersion));
        var version = Assert.Single(component.Versions);
        Assert.True(version.Downloaded);
        Assert.Equal(("1.0", "2.0"), (version.SupportedVersions[0].Minimum, version.SupportedVersions[0].Maximum));

        // OssAccess reads the same folder through the storage adapter.
        var storage = new FileStorageAdapter(root);
        // A kept version lives under the folder Type/Version, here OLK/2.1, holding the file under
        // its Filename; the release notes sit at the root.
        Assert.Equal(new[] { "2.1" }, storage.GetDirectoryNames("OLK/*"));
        using (var stream = storage.OpenFile(Path.Combine("OLK", "2.1", "olk.bin"), FileMode.Open, FileAccess.Read))
        using (var copy = new MemoryStream())
        {
            stream.CopyTo(copy);
            Assert.Equal(Firmware, copy.ToArray());
        }
        using (var notes = storage.OpenFile("release_notes.xml", FileMode.Open, FileAccess.Read))
        {
            Assert.Contains("<Version>2.1</Version>", new StreamReader(notes).ReadToEnd());
        }

        // The same list again brings nothing new.
        await manager.DownloadUpdatesAsync(new Uri(server.BaseUri, "list.xml"));
        // The second, identical download raises NewUpdatesDownloaded no more, so the count stays
        // at 1.
        Assert.Equal(1, downloaded);
    }

    /// <summary>
    /// Three lists are served in turn against one store: first a checksum mismatch, then a matching
    /// list, then an empty one.
    /// </summary>
    [Fact]
    public async Task DownloadUpdates_DropsAVersionWithABadChecksumAndOneTheServerNoLongerLists()
    {
        server.Files["files/olk.bin"] = Firmware;
        var progress = new Progress();

        server.Files["list.xml"] = Encoding.UTF8.GetBytes(List("00ff"));
        await Manager.DownloadUpdatesAsync(new Uri(server.BaseUri, "list.xml"), progress);
        // The failure is reported as the component type and the software name joined by a space,
        // so 'OLK' and 'OLK 2.1' give 'OLK OLK 2.1', and nothing is kept.
        Assert.Equal("OLK OLK 2.1", Assert.Single(progress.Failures));
        Assert.Empty((await container.Resolve<IUpdateStore>().GetLocalUpdatesAsync()).Updates.Components);

        server.Files["list.xml"] = Encoding.UTF8.GetBytes(List(Md5(Firmware)));
        await Manager.DownloadUpdatesAsync(new Uri(server.BaseUri, "list.xml"), progress);
        Assert.Single((await container.Resolve<IUpdateStore>().GetLocalUpdatesAsync()).Updates.Components);

        // Once the server lists no components, the kept version is dropped from the store and its
        // OLK/2.1 folder is deleted.
        server.Files["list.xml"] = Encoding.UTF8.GetBytes(List(null, string.Empty));
        await Manager.DownloadUpdatesAsync(new Uri(server.BaseUri, "list.xml"), progress);
        Assert.Empty((await container.Resolve<IUpdateStore>().GetLocalUpdatesAsync()).Updates.Components);
        Assert.False(new FileStorageAdapter(root).DirectoryExists(Path.Combine("OLK", "2.1")));
    }

    public void Dispose()
    {
        // The container is disposed first, then the server; the folder is deleted with its
        // contents only if it exists.
        container.Dispose();
        server.Dispose();
        if (Directory.Exists(root))
        {
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// Records only the names of failed parts; progress values and part starts are ignored.
    /// </summary>
    private sealed class Progress : IDownloadProgress
    {
        public List<string> Failures { get; } = new();

        public void Report(double value)
        {
        }

        public void ReportNextPart(string partName)
        {
        }

        public void ReportFailure(string partName, Exception exception) => Failures.Add(partName);
    }

    /// <summary>Serves <see cref="Files"/> on 127.0.0.1; anything else is 404.</summary>
    private sealed class UpdateServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public UpdateServer()
        {
            // Port 0 lets the system pick a free port, and the probe is stopped so the
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseUri = new Uri($"http://127.0.0.1:{port}/");
            listener.Prefixes.Add(BaseUri.ToString());
            listener.Start();
            _ = Task.Run(ServeAsync);
        }

        public Uri BaseUri { get; }

        public Dictionary<string, byte[]> Files { get; } = new();

        /// <summary>
        /// The loop runs until Dispose closes the listener. The exception GetContextAsync then
        /// throws is caught only once the listener has stopped listening, which ends the loop.
        /// </summary>
        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }

                // Keys are request paths without the leading slash, so a request for
                // '/updates/list.xml' finds 'updates/list.xml'; a miss gets an empty 404.
                if (Files.TryGetValue(context.Request.Url!.AbsolutePath.TrimStart('/'), out var data))
                {
                    await context.Response.OutputStream.WriteAsync(data);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
