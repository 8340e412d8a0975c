/*
 * Tests the component synchronise screen and the component events list against the running program
 * host. The host is linked through a socat pty pair to a peripheral object that plays the reader
 * and its component. The constructor starts the pty, the device and the host, then points the
 * configured port at the pty's program end and starts the serial watcher. It also stores a project
 * and a site the screens are opened on. Tests move the controller from NoMedium through Ready to
 * WithComponent with the search view models before rendering with bUnit, and they check what was
 * saved by reading the site back from the site service. AsyncLockTests checks that the lock
 * excludes holders under heavy concurrency.
 */
using Autofac;
using Blazored.Modal.Services;
using Bunit;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.JSInterop;
using ObroRio.OssAccess.Components.Presentation.ViewModels;
using ObroRio.OssAccess.Core.Utility.Async;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Host.Adapters;
using ObroRio.OssAccess.Peripherals.Presentation.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Views;
using OssAccess.Tests.Screens;
using Xunit;
using ComponentDetailViewModel = ObroRio.OssAccess.Presentation.Projects.ViewModels.ComponentDetailViewModel;
using Device = OssPeripheral.Peripheral;

namespace OssAccess.Tests.DeviceLink;

/// <summary>
/// The component's synchronise screen (079 ComponentSyncView with 082's DiffTable) and its events,
/// rendered by bUnit on the program's container, with the peripheral stand-in on a pty pair as in
/// <see cref="DeviceLinkTests"/>; a project made with the reader's stamp and a site with site id 1.
/// </summary>
[Collection(nameof(DeviceLinkTests))]
public sealed class ComponentSyncTests : IDisposable
{
    /// <summary>
    /// Temporary folder that holds the pty links; Dispose deletes it recursively after the pty is
    /// gone.
    /// </summary>
    private readonly DirectoryInfo folder = Directory.CreateTempSubdirectory("oss-sync");
    private readonly IServiceProvider program;
    private readonly IPeripheralController controller;
    private readonly IHostedService watcher;
    private readonly PtyPair pty;
    private readonly Device device;
    private readonly BunitContext screen = new();
    private readonly Project project;
    private readonly Site site;

    public ComponentSyncTests()
    {
        // The device is started on the peripheral end before the host exists, so it is already
        // listening when the program connects.
        pty = new PtyPair(folder.FullName);
        device = new Device(pty.Peripheral);
        device.Start();
        // The host gets its own temporary directory, and its JS runtime, modal service and
        // navigation manager are replaced so the view models run without a browser; this Dialogs
        // instance is kept in no field, so a test that needs it casts the resolved IModalService
        // back.
        program = TestHost.Start(Directory.CreateTempSubdirectory().FullName, (builder, _) =>
        {
            builder.RegisterType<Browser>().As<IJSRuntime>();
            builder.RegisterInstance(new Dialogs()).As<IModalService>();
            builder.RegisterInstance(new ScreenHost.Location("/")).As<NavigationManager>();
        });
        controller = program.GetRequiredService<IPeripheralController>();
        // The port is set after the host has started and before the watcher is started.
        program.GetRequiredService<IConfiguration>()["Peripheral:Port"] = pty.App;
        // Single fails construction if the host registers no SerialDeviceWatcher or more than one.
        watcher = program.GetServices<IHostedService>().OfType<SerialDeviceWatcher>().Single();
        // The start is not awaited; the tests wait on the controller's states through Until
        // instead.
        watcher.StartAsync(default);
        // Any service bUnit doesn't register itself is resolved from the program.
        screen.Services.AddFallbackServiceProvider(program);
        // The view model base and the validator take their services from the injected provider,
        // which has no fallback.
        foreach (var type in new[] { typeof(ComponentSyncViewModel), typeof(MediumSearchViewModel), typeof(ComponentSearchViewModel), typeof(IValidator<ComponentProperties>) })
            screen.Services.AddTransient(type, _ => program.GetRequiredService(type));
        // Loose mode answers JS calls that no test set up with default values instead of throwing.
        screen.JSInterop.Mode = JSRuntimeMode.Loose;

        // The project takes the first stamp of the reader's medium, so it belongs with the medium
        // that ConnectComponentAsync registers.
        project = Project.Create("Office", device.Medium.Stamps[0], 6, 6, "Bern", null, null);
        program.GetRequiredService<IProjectService>().Add(project);
        site = Site.Create(1, "Main building");
        program.GetRequiredService<ISiteService>().Add(project.Id, site);
    }

    /// <summary>
    /// Torn down roughly in reverse of construction: the screen first, then the watcher, the
    /// connection, the device and the pty, and the folder last.
    /// </summary>
    public void Dispose()
    {
        screen.Dispose();
        watcher.StopAsync(default).Wait();
        controller.Disconnect();
        device.Dispose();
        pty.Dispose();
        folder.Delete(true);
    }

    /// <summary>
    /// Reads the site from the service each time, so assertions see what was saved rather than the
    /// local site object.
    /// </summary>
    private IEnumerable<Component> StoredComponents =>
        program.GetRequiredService<ISiteService>().Get(site.Id, true).Components;

    /// <summary>
    /// Polls every 100 ms and fails the test once 20 s have passed with the condition still false.
    /// </summary>
    private static async Task Until(Func<bool> condition)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
            await Task.Delay(100);
        }
    }

    /// <summary>The reader's medium registered, the component that takes it connected.</summary>
    private async Task<IRemoteComponentService> ConnectComponentAsync()
    {
        // The controller must reach NoMedium before the medium search and Ready before the
        // component search, or the commands run too early.
        await Until(() => controller.IsInState(PeripheralState.NoMedium));
        program.GetRequiredService<MediumSearchViewModel>().MediumSearchCommand.Execute();
        await Until(() => controller.IsInState(PeripheralState.Ready));
        program.GetRequiredService<ComponentSearchViewModel>().ComponentSearchCommand.Execute();
        await Until(() => controller.IsInState(PeripheralState.WithComponent));
        return program.GetRequiredService<IRemoteComponentService>();
    }

    /// <summary>
    /// A null component id opens the screen for a new component.
    /// </summary>
    private IRenderedComponent<ComponentSyncView> Open(int? componentId) =>
        screen.Render<ComponentSyncView>(p => p
            .Add(v => v.ProjectId, project.Id)
            .Add(v => v.SiteId, site.Id)
            .Add(v => v.ComponentId, componentId));

    /// <summary>A button by its text (an icon loader that finds no icon file writes its own text before it).</summary>
    private static AngleSharp.Dom.IElement Button(IRenderedComponent<ComponentSyncView> view, string text) =>
        view.FindAll("button").Single(b => b.TextContent.Trim().EndsWith(text));

    /// <summary>
    /// WaitForAssertion retries while the save runs; the Edit button coming back shows the form has
    /// left edit mode.
    /// </summary>
    [Fact]
    public void ANewComponentFilledIn_IsSavedByTheTablesSaveButton()
    {
        var view = Open(null);

        view.Find("input[placeholder='Enter the door ID']").Change("102");
        view.Find("input[placeholder='Enter the door name']").Change("Store room");
        view.Find("input[placeholder='Enter the time in seconds']").Change("7");
        Button(view, "Save changes").Click();

        // Single also proves that exactly one component was stored.
        view.WaitForAssertion(() => Assert.Equal((102, "Store room", 7), StoredComponents.Select(c => (c.DoorId, c.Name, c.DefaultUnlockTime)).Single()));
        view.WaitForAssertion(() => Button(view, "Edit component"));
    }

    [Fact]
    public async Task ASavedComponentEditedInTheTable_IsSynchronised_WrittenAndReadBack()
    {
        // Door 101 named Main entrance, the same values the device's component reports before any
        // write.
        var component = Component.Create(101, [], "Main entrance", null, 5, 15, ComponentType.OLK);
        program.GetRequiredService<IComponentService>().Add(site.Id, component);
        var service = await ConnectComponentAsync();
        var view = Open(component.Id);
        // The component's side is read once the view is shown.
        view.WaitForAssertion(() => Assert.Contains(device.Component.SerialNumber, view.Markup), TimeSpan.FromSeconds(20));
        Assert.False(Button(view, "Synchronize").HasAttribute("disabled"));

        // Cancel leaves the stored name; save stores the edited one.
        Button(view, "Edit component").Click();
        view.Find("input[placeholder='Enter the door name']").Change("Side door");
        // Resetting the form is the cancel; the stored name must be unchanged afterwards.
        view.Find("form").Reset();
        view.WaitForAssertion(() => Button(view, "Edit component"));
        Assert.Equal("Main entrance", StoredComponents.Single().Name);
        Button(view, "Edit component").Click();
        view.Find("input[placeholder='Enter the door name']").Change("Store room");
        Button(view, "Save changes").Click();
        view.WaitForAssertion(() => Assert.Equal("Store room", StoredComponents.Single().Name));

        // Synchronize writes the stored component to the device; a set LastInit marks the stored
        // copy as synchronised.
        Button(view, "Synchronize").Click();
        await Until(() => device.Component.DoorName == "Store room");
        await Until(() => StoredComponents.Single().LastInit != null);

        // Read again through the service, so the name comes from the device rather than from the
        // program's store.
        Assert.Equal("Store room", (await service.GetComponent(false)).DoorName);
    }

    [Fact]
    public async Task ASynchronisedComponentNeutralizedInItsDetail_DisablesTheOpenSyncScreen()
    {
        var component = Component.Create(101, [], "Main entrance", null, 5, 15, ComponentType.OLK);
        program.GetRequiredService<IComponentService>().Add(site.Id, component);
        await ConnectComponentAsync();
        var view = Open(component.Id);
        view.WaitForAssertion(() => Assert.Contains(device.Component.SerialNumber, view.Markup), TimeSpan.FromSeconds(20));
        Button(view, "Synchronize").Click();
        await Until(() => StoredComponents.Single().LastInit != null);
        // After synchronising, the screen's fieldset is enabled.
        Assert.False(view.Find("fieldset").HasAttribute("disabled"));

        // The detail around the screen: its kebab menu's Neutralize, confirmed.
        var detail = program.GetRequiredService<ComponentDetailViewModel>();
        (detail.ProjectId, detail.SiteId, detail.Id) = (project.Id, site.Id, component.Id);
        await detail.OnParametersSetAsync();
        var dialogs = (Dialogs)program.GetRequiredService<IModalService>();
        // The count before the menu click gives the index of the confirmation dialog it opens.
        var shown = dialogs.Count;
        // Menu item 1 is Neutralize; it is not awaited yet, since it waits for the dialog's
        // answer.
        var neutralize = detail.KebabMenu.MenuItems!.ElementAt(1).OnClick!.Value.InvokeAsync();
        await Until(() => dialogs.Count > shown);
        // Close answers Ok, which confirms the neutralize.
        dialogs[shown].Close();
        await neutralize;

        // The open screen hears of the neutralize and disables its fieldset, and the stored
        // LastInit is cleared.
        await Until(() => view.Find("fieldset").HasAttribute("disabled"));
        Assert.Null(StoredComponents.Single().LastInit);
    }

    [Fact]
    public async Task TheEventsAndCountersOfAConnectedComponent_AreListed()
    {
        await ConnectComponentAsync();
        var events = program.GetRequiredService<ComponentEventsViewModel>();

        // Called directly without rendering, so the lists come straight from the connected
        // component.
        await events.OnInitializedAsync();

        Assert.Equal(device.Component.Counters, events.Counters.Select(c => c.Counter));
        Assert.Equal(device.Component.Events.Count, events.NumberOfEventsGroups);
        Assert.Equal(device.Component.Events.Count, events.TableRows.Count);
    }
}

/// <summary>068's AsyncLock, which the serial handler and the remote component service wait on.</summary>
public class AsyncLockTests
{
    [Fact]
    public async Task ManyHoldersAndTimedOutTriesInTurn_LeaveTheLockFree()
    {
        var asyncLock = new AsyncLock();
        var inside = 0;

        // 400 tasks; every third one only tries the lock with argument 1, and the others wait for
        // it.
        await Task.WhenAll(Enumerable.Range(0, 400).Select(i => Task.Run(async () =>
        {
            // The using releases the result even when HasLock is false, so a failed try must not
            // leave the lock taken.
            using var result = i % 3 == 0 ? await asyncLock.TryLockAsync(1) : await asyncLock.LockAsync();
            if (!result.HasLock)
                return;
            // Incrementing to anything but 1 would mean two holders at once.
            Assert.Equal(1, Interlocked.Increment(ref inside));
            // Yield lets other tasks run while the lock is held.
            await Task.Yield();
            Interlocked.Decrement(ref inside);
        }))).WaitAsync(TimeSpan.FromSeconds(20));

        // A try with argument 0 succeeds only if no holder or waiter is left.
        using var last = await asyncLock.TryLockAsync(0);
        Assert.True(last.HasLock);
    }
}
