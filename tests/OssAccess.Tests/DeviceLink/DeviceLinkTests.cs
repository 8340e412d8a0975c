/*
 * Supplies the serial-link test scaffolding and the end-to-end tests of the program's peripheral
 * connection. PtyPair joins two pseudo-terminals through socat, with symlinks a test can remove
 * and restore to unplug the program's port. Browser and Dialogs replace the JS runtime and the
 * modal service; Dialogs keeps every dialog open until the test closes or cancels it, so tests
 * step through dialogs by index. DeviceLinkTests starts a device on one end and the host on the
 * other, then waits on the controller's states: NoMedium, Ready after the medium search, and
 * WithComponent after the component search. It also covers unplugging, failed searches, reading
 * and writing the component, and a downloaded, decrypted reader update.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Autofac;
using Blazored.Modal;
using Blazored.Modal.Services;
using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Hosting;
using Microsoft.JSInterop;
using ObroRio.OssAccess.Components.Presentation.ViewModels;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.Common.UpdateDownload.Download;
using ObroRio.OssAccess.Domain.Devices.Entities.Job;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Host.Adapters;
using ObroRio.OssAccess.Peripherals.Presentation.ViewModels;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams;
using Xunit;
using Device = OssPeripheral.Peripheral;

namespace OssAccess.Tests.DeviceLink;

/// <summary>A socat pseudo-terminal pair whose ends are links in a folder: the peripheral's and the program's.</summary>
internal sealed class PtyPair : IDisposable
{
    /// <summary>
    /// The socat process that owns both pseudo-terminals for the pair's lifetime.
    /// </summary>
    private readonly Process socat;
    /// <summary>
    /// Device path behind the program's link, set by Unplug and used by Replug.
    /// </summary>
    private string appEnd;

    public PtyPair(string folder)
    {
        Peripheral = Path.Combine(folder, "peripheral");
        App = Path.Combine(folder, "app");
        // Each address makes a raw pty without echo and a symlink to it at the given path.
        socat = Process.Start("socat", $"pty,rawer,link={Peripheral} pty,rawer,link={App}");
        // Waits at most 100 × 20 ms = 2 s for both links; if they don't appear, construction still
        // returns and the later opens fail.
        for (var i = 0; i < 100 && !(File.Exists(Peripheral) && File.Exists(App)); i++)
            Thread.Sleep(20);
    }

    public string Peripheral { get; }

    public string App { get; }

    /// <summary>
    /// The program's port goes, as an unplugged device's does; the line stays, since a serial port
    /// whose line has gone can't be closed here.
    /// </summary>
    public void Unplug()
    {
        // Resolves the link to the real pty before deleting it, so only the name goes while socat
        // keeps the terminal open.
        appEnd = File.ResolveLinkTarget(App, false)!.FullName;
        File.Delete(App);
    }

    /// <summary>
    /// Relinks the same pty, so the program finds its port at the same path again.
    /// </summary>
    public void Replug() => File.CreateSymbolicLink(App, appEnd);

    public void Dispose()
    {
        // Killing socat closes both ptys; waiting for the exit makes sure it is gone before the
        // folder is deleted.
        socat.Kill();
        socat.WaitForExit();
    }
}

/// <summary>The browser side of the notifications: takes the script calls.</summary>
internal sealed class Browser : IJSRuntime
{
    /// <summary>
    /// Every script call completes at once with the default of its result type.
    /// </summary>
    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) => ValueTask.FromResult(default(TValue));

    /// <summary>
    /// The token is ignored.
    /// </summary>
    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args) =>
        InvokeAsync<TValue>(identifier, args);
}

/// <summary>The user's side of the dialogs: keeps each one open until the test answers it.</summary>
internal sealed class Dialogs : IModalService
{
    /// <summary>
    /// Guarded by a lock because dialogs are shown from the program's threads while tests read
    /// Count and the entries.
    /// </summary>
    private readonly List<Dialog> shown = [];

    public int Count
    {
        get { lock (shown) return shown.Count; }
    }

    public Dialog this[int index]
    {
        get { lock (shown) return shown[index]; }
    }

    /// <summary>
    /// Title, parameters and options are ignored; each call appends, so an index is the order in
    /// which dialogs were shown.
    /// </summary>
    public IModalReference Show<TComponent>(string title, ModalParameters parameters, ModalOptions options) where TComponent : IComponent
    {
        var dialog = new Dialog();
        lock (shown) shown.Add(dialog);
        return dialog;
    }

    internal sealed class Dialog : IModalReference
    {
        /// <summary>
        /// Continuations run asynchronously, so the code awaiting the answer doesn't run inside the
        /// test's Close call.
        /// </summary>
        private readonly TaskCompletionSource<ModalResult> result = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<ModalResult> Result => result.Task;

        public bool IsOpen => !result.Task.IsCompleted;

        /// <summary>
        /// TrySetResult ignores any answer after the first.
        /// </summary>
        public void Close() => result.TrySetResult(ModalResult.Ok());

        public void Cancel() => result.TrySetResult(ModalResult.Cancel());
    }
}

/// <summary>
/// The program, as the host joins it, on the program's end of a pty pair whose other end the
/// peripheral stand-in holds: the port setting's watch announces the port, the program connects,
/// and the medium search and the component search run through their view models. Run on their
/// own: the stacks log through NLog's global configuration.
/// </summary>
[CollectionDefinition(nameof(DeviceLinkTests), DisableParallelization = true)]
[Collection(nameof(DeviceLinkTests))]
public sealed class DeviceLinkTests : IDisposable
{
    /// <summary>
    /// Bound shared by every Until.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

    private readonly DirectoryInfo folder = Directory.CreateTempSubdirectory("oss-link");
    private readonly IServiceProvider program;
    private readonly IPeripheralController controller;
    private readonly IHostedService watcher;
    private readonly PtyPair pty;
    /// <summary>
    /// Kept in a field so tests can answer its dialogs by index.
    /// </summary>
    private readonly Dialogs dialogs = new();
    /// <summary>
    /// Not readonly: Plug replaces the device with a fresh one.
    /// </summary>
    private Device device;

    public DeviceLinkTests()
    {
        pty = new PtyPair(folder.FullName);
        // The device is listening before the host is started, as in the component sync tests.
        Plug();
        program = TestHost.Start(Directory.CreateTempSubdirectory().FullName, (builder, _) =>
        {
            builder.RegisterType<Browser>().As<IJSRuntime>();
            builder.RegisterInstance(dialogs).As<IModalService>();
            builder.RegisterInstance(new Screens.ScreenHost.Location("/")).As<NavigationManager>();
        });
        controller = program.GetRequiredService<IPeripheralController>();
        program.GetRequiredService<IConfiguration>()["Peripheral:Port"] = pty.App;
        watcher = program.GetServices<IHostedService>().OfType<SerialDeviceWatcher>().Single();
        watcher.StartAsync(default);
    }

    public void Dispose()
    {
        // The watcher stops before the connection is closed, and the device and pty go before the
        // folder is deleted.
        watcher.StopAsync(default).Wait();
        controller.Disconnect();
        device.Dispose();
        pty.Dispose();
        folder.Delete(true);
    }

    /// <summary>A peripheral, started afresh, on the line.</summary>
    private void Plug()
    {
        device = new Device(pty.Peripheral);
        device.Start();
    }

    /// <summary>The peripheral is unplugged: its port goes and it loses power.</summary>
    private void Unplug()
    {
        // The program's link goes before the device is disposed.
        pty.Unplug();
        device.Dispose();
    }

    private static async Task Until(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < Wait, "timed out");
            await Task.Delay(100);
        }
    }

    /// <summary>Connected, the medium on the reader is searched and becomes the startup medium.</summary>
    private async Task RegisterMediumAsync()
    {
        await Until(() => controller.IsInState(PeripheralState.NoMedium));
        program.GetRequiredService<MediumSearchViewModel>().MediumSearchCommand.Execute();
        await Until(() => controller.IsInState(PeripheralState.Ready));
    }

    /// <summary>The registered medium enables the component search, which connects the component that takes it.</summary>
    private async Task<IRemoteComponentService> ConnectComponentAsync()
    {
        var search = program.GetRequiredService<ComponentSearchViewModel>();
        // The component search stays disabled until a medium is registered.
        Assert.False(search.IsEnabled);
        await RegisterMediumAsync();
        // The view model hears of Ready through an event dispatched to the UI context, after the controller.
        await Until(() => search.IsEnabled);
        search.ComponentSearchCommand.Execute();
        await Until(() => controller.IsInState(PeripheralState.WithComponent));
        return program.GetRequiredService<IRemoteComponentService>();
    }

    [Fact]
    public async Task ThePeripheralConnects_KeepsTheMediumWhileItsPortIsGone_AndComesBackReady()
    {
        // The startup medium takes the device medium's first stamp and its uid.
        await RegisterMediumAsync();
        Assert.Equal(device.Medium.Stamps[0], controller.StartupMedium.Stamp);
        Assert.Equal(device.Medium.Uid, controller.StartupMedium.Uid);

        Unplug();
        // With the port gone the controller waits for the disconnect and keeps the startup medium.
        await Until(() => controller.IsInState(PeripheralState.WaitForDisconnect));
        Assert.NotNull(controller.StartupMedium);

        // The same peripheral is back within the wait: the medium still counts, no new search.
        Plug();
        pty.Replug();
        await Until(() => controller.IsInState(PeripheralState.Ready));
        // IsInState reports WithoutComponent together with Ready.
        Assert.True(controller.IsInState(PeripheralState.WithoutComponent));
    }

    [Fact]
    public async Task AComponentSynchronised_EnablesTheNewDoorGroups_DisablesTheOldOnes_AndReadsBackWhatWasWritten()
    {
        var service = await ConnectComponentAsync();
        var before = await service.GetComponent(false);
        Assert.Equal((101, "Main entrance"), (before.DoorId, before.DoorName));
        Assert.Equal([1, 2], before.DoorGroups);

        // The new name, unlock time 7 and extended time 20 are written with new door groups 2 and
        // 3; the old groups are passed as a copy of what was read.
        var state = await service.SetComponent(new Identifier(before.OssStamp), before.StampLength, before.DoorId, before.SiteId,
            "Store room", 7, 20, null, [2, 3], [.. before.DoorGroups], before.SetupState);
        var after = await service.GetComponent(false);

        // SetComponent returns the setup state after the write.
        Assert.Equal(SetupState.Initialized, state);
        Assert.Equal(("Store room", 7, 20), (after.DoorName, after.UnlockTime, after.ExtendedTime));
        Assert.Equal([2, 3], after.DoorGroups);
    }

    [Fact]
    public async Task TheEventsCountersAndBlacklistOfAComponent_AreReadToTheirEnd()
    {
        var service = await ConnectComponentAsync();

        // The two flags make the read also fetch the event list and the counters, which are
        // compared with the device's own lists.
        var component = await service.GetComponent(false, readTransactions: true, readStandardEvents: true);
        var blacklist = await service.GetBlackList(false, true);

        Assert.Equal(device.Component.Events.Select(e => (e.Time, e.CredentialId)),
            component.Transactions.Select(t => (t.FormatedDateTime, t.FormatedCredentialId)));
        Assert.Equal(device.Component.Counters, component.Counters);
        var entry = Assert.Single(blacklist);
        // The single blacklist entry matches the device's first entry in credential and time.
        Assert.Equal((device.Component.Blacklist[0].CredentialId, device.Component.Blacklist[0].Time), (entry.FormatedCredentialId, entry.FormatedDateTime));
    }

    [Fact]
    public async Task NoMediumOnTheReader_RegistersNothing_AndTheRetryFindsTheMediumPutBack()
    {
        var medium = device.Medium;
        // With no medium on the reader, the medium search finds nothing.
        device.Medium = null;
        await Until(() => controller.IsInState(PeripheralState.NoMedium));

        program.GetRequiredService<MediumSearchViewModel>().MediumSearchCommand.Execute();
        // The search dialog closes and the wrong-medium dialog asks for a retry.
        await Until(() => dialogs.Count == 2);
        Assert.False(dialogs[0].IsOpen);
        Assert.Null(controller.StartupMedium);
        Assert.False(controller.IsInState(PeripheralState.Ready));

        device.Medium = medium;
        // The medium is put back first, so the retry that Close confirms finds it.
        dialogs[1].Close();
        await Until(() => controller.IsInState(PeripheralState.Ready));
        Assert.Equal(medium.Stamps[0], controller.StartupMedium.Stamp);
    }

    [Fact]
    public async Task AComponentOfAnotherStamp_IsNotFound_AndTheRetryConnectsItOnceItTakesTheMedium()
    {
        var stamp = device.Component.Stamp;
        // A stamp different from the medium's, so the component search can't connect it.
        device.Component.Stamp = "D32551FFFFFF000000000000";
        await RegisterMediumAsync();
        var search = program.GetRequiredService<ComponentSearchViewModel>();

        search.ComponentSearchCommand.Execute();
        // Dialog 0 is from the medium search, 1 from the component search, and 2 asks for a retry.
        await Until(() => dialogs.Count == 3);
        Assert.False(dialogs[1].IsOpen);
        Assert.True(controller.IsInState(PeripheralState.WithoutComponent));

        device.Component.Stamp = stamp;
        dialogs[2].Close();
        await Until(() => controller.IsInState(PeripheralState.WithComponent));
    }

    [Fact]
    public async Task AComponentsLegicOs_OfATypeNoReaderHas_IsShownUnknown_WithoutItsVersion()
    {
        var service = await ConnectComponentAsync();
        var read = await service.GetComponent(false);
        // The device reports LegicOS4000ForSM4500, version 4.2.0.9.
        Assert.Equal((LegicOSType.LegicOS4000ForSM4500, "4.2.0.9"), (read.LegicOsProductId, read.LegicVersion));

        // With this raw application type, the next read must report Unknown and no version.
        device.Component.LegicOs.ApplicationType = (LegicOSType)0x03;
        var defective = await service.GetComponent(false);

        Assert.Equal((LegicOSType.Unknown, null), (defective.LegicOsProductId, defective.LegicVersion));
    }

    [Fact]
    public async Task AReaderUpdate_DownloadedAndDecrypted_SendsItsFramesToTheReader_AndEndsWhenTheReaderIsBack()
    {
        // The job file is encrypted, as FileCryptoBase reads it, for a certificate in the user's store.
        using var certificate = new StoredCertificate();
        var certificateName = ApplicationInformation.CertificateName;
        // The static certificate name is swapped for the test and restored in finally, so later
        // tests see the old value.
        ApplicationInformation.CertificateName = certificate.Name;
        try
        {
            // Two update frames the device must receive unchanged and in order.
            byte[][] frames = [[0, 0, 0, 1, 2, 3], [3, 0, 0, 4, 5, 6]];
            var job = new DoComponentJob();
            // Commands in order: start the firmware update, erase the flash, one frame command per
            // frame, then end the update.
            job.ComponentCommands.Add(new ComponentCommand { Command = (byte)CommandCode.UpdateSoftware, Data = [(byte)UpdateTarget.Firmware, (byte)UpdateStatus.Start] });
            job.ComponentCommands.Add(new ComponentCommand { Command = (byte)CommandCode.UpdateFlashErase });
            job.ComponentCommands.AddRange(frames.Select(f => new ComponentCommand { Command = (byte)CommandCode.UpdateFrame, Data = f }));
            job.ComponentCommands.Add(new ComponentCommand { Command = (byte)CommandCode.UpdateSoftware, Data = [(byte)UpdateTarget.Firmware, (byte)UpdateStatus.End] });
            using var xml = new MemoryStream();
            new XmlSerializer(typeof(DoComponentJob)).Serialize(xml, job);
            using var aes = Aes.Create();
            // The AES key is wrapped with the certificate's RSA public key using PKCS#1 key
            // exchange.
            var key = new RSAPKCS1KeyExchangeFormatter(certificate.Certificate.GetRSAPublicKey()!).CreateKeyExchange(aes.Key);
            // File layout: wrapped key length and IV length as 4-byte ints in machine byte order,
            // then the wrapped key, the IV and the CBC-encrypted XML.
            byte[] file = [.. BitConverter.GetBytes(key.Length), .. BitConverter.GetBytes(aes.IV.Length), .. key, .. aes.IV, .. aes.EncryptCbc(xml.ToArray(), aes.IV)];

            // An update server offers it for the reader's firmware JRV107.
            var served = folder.CreateSubdirectory("server").FullName;
            File.WriteAllBytes(Path.Combine(served, "jrv108.job"), file);
            // The list names the job file with its lowercase MD5 hex and supports versions 100 to
            // 107.
            File.WriteAllText(Path.Combine(served, "list.xml"), "<OnlineUpdateList Version=\"1\"><Component Type=\"JRV\"><Software Name=\"JRV108\" Version=\"108\">" +
                $"<File Uri=\"jrv108.job\" Filename=\"jrv108.job\" MD5=\"{Convert.ToHexString(MD5.HashData(file)).ToLowerInvariant()}\" />" +
                "<SupportedVersions Minimum=\"100\" Maximum=\"107\" /></Software></Component></OnlineUpdateList>");
            await using var server = WebApplication.Create();
            // Port 0 lets the system choose a free port; Urls then gives the address actually
            // bound.
            server.Urls.Add("http://127.0.0.1:0");
            // Unknown types must be served, since the job file's extension has no known content
            // type.
            server.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(served), ServeUnknownFileTypes = true });
            await server.StartAsync();
            // The download is finished before the update is started.
            await program.GetRequiredService<IUpdateDownloadManager>().DownloadUpdatesAsync(new Uri(server.Urls.Single() + "/list.xml"));

            await Until(() => controller.IsInState(PeripheralState.NoMedium));
            // Started from the page, on the circuit's dispatcher.
            var updater = program.GetRequiredService<ILifetimeScope>().ResolveNamed<IUpdater>("peripheral");
            await using var circuit = new HtmlRenderer(program, NullLoggerFactory.Instance);
            // Runs on the renderer's dispatcher, like a click on the page, and isn't awaited until
            // the end.
            var update = circuit.Dispatcher.InvokeAsync(updater.RunUpdateCommandAsync);
            await Until(() => dialogs.Count == 1);
            // Close confirms the update dialog.
            dialogs[0].Close();
            // The device records one update, whose target and frames must match the job.
            await Until(() => device.Updates.Count == 1);
            Assert.Equal(UpdateTarget.Firmware, device.Updates[0].Target);
            Assert.Equal(frames, device.Updates[0].Frames);

            // The reader restarts in its new firmware: the update ends once it is connected again,
            // not when the program's 20 s wait for it runs out.
            Unplug();
            // The controller must see the connection gone before the device comes back.
            await Until(() => controller.IsInState(PeripheralState.NoConnection));
            Plug();
            pty.Replug();
            await Until(() => controller.IsInState(PeripheralState.NoMedium));
            // The 10 s bound is shorter than the program's 20 s wait, so completing here shows the
            // update ended on reconnection.
            Assert.True(await update.WaitAsync(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            // Runs even when an assertion fails.
            ApplicationInformation.CertificateName = certificateName;
        }
    }
}
