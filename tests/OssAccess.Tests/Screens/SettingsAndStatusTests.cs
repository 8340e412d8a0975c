/*
 * Checks that the general settings form stores what it saves, switches the database folder and
 * resets the mode, and that the status bar icons follow published peripheral states. Save waits
 * until the Location reaches the root address, since OnValidSubmit finishes in a handler the
 * program does not await. The reset test puts its own Dialogs instance in as IModalService so the
 * test can close the confirmation itself. The shared TestHost collection keeps these tests from
 * running in parallel with the others, which matters because saving a culture changes process-wide
 * defaults.
 */
using System.Globalization;
using Autofac;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Presentation.Settings.ViewModels;
using ObroRio.OssAccess.Presentation.StatusBar.ViewModels;
using OssAccess.Tests.DeviceLink;
using Prism.Events;
using Xunit;
using static OssAccess.Tests.Screens.ScreenHost;

namespace OssAccess.Tests.Screens;

/// <summary>
/// The general settings (080) and the status bar (081).
/// </summary>
[Collection(nameof(TestHost))]
public class SettingsAndStatusTests
{
    /// <summary>
    /// Unlike the project forms, the settings form only needs its parameters set to load Data.
    /// </summary>
    private static async Task<SettingsGeneralViewModel> OpenSettings(IServiceProvider services)
    {
        var form = services.GetRequiredService<SettingsGeneralViewModel>();
        await form.OnParametersSetAsync();
        return form;
    }

    private static async Task Save(IServiceProvider services, SettingsGeneralViewModel form)
    {
        form.OnValidSubmit();
        await WaitFor(() => services.GetRequiredService<NavigationManager>().Uri == "http://127.0.0.1/");
    }

    [Fact]
    public async Task SavedSettingsAreTheOnesTheFormShowsNextTime()
    {
        var services = Start("/settings/general");
        var form = await OpenSettings(services);
        form.Data.MediumIdFormat = MediumIdFormats.Hexadecimal;
        form.Data.Culture = new CultureInfo("en");

        await Save(services, form);

        var again = await OpenSettings(services);
        Assert.Equal((MediumIdFormats.Hexadecimal, "en"), (again.Data.MediumIdFormat, again.Data.Culture.Name));
        // Saving the culture also sets the default UI culture for every new thread.
        Assert.Equal("en", CultureInfo.DefaultThreadCurrentUICulture.Name);
    }

    [Fact]
    public async Task AnotherDatabaseFolderOpensTheDatabaseThatLiesThere()
    {
        var services = Start("/settings/general");
        var form = await OpenSettings(services);
        // The first folder is kept so the test can switch back to it later.
        var first = form.Data.DatabaseFolder;
        AddProject(services, "Office");
        form.Data.DatabaseFolder = Directory.CreateTempSubdirectory().FullName;

        await Save(services, form);
        // Office went into the first folder's database; the new empty folder has none, and
        // switching back lists Office again.
        Assert.Empty(services.GetRequiredService<IProjectService>().GetAll());

        form = await OpenSettings(services);
        form.Data.DatabaseFolder = first;
        await Save(services, form);
        Assert.Equal(["Office"], services.GetRequiredService<IProjectService>().GetAll().Select(p => p.Name));
    }

    [Fact]
    public async Task AResetThatChangesTheModeForgetsTheRegisteredMedium()
    {
        var dialogs = new Dialogs();
        var services = Start("/settings/general", addModules: (builder, _) => builder.RegisterInstance(dialogs).As<IModalService>());
        var settings = services.GetRequiredService<ISettingsService>();
        var desfire = settings.Get();
        desfire.Update(applicationMode: MediumTechnology.Desfire);
        // The mode is saved as Desfire first so the reset has a mode to change back.
        settings.Save(desfire);
        var controller = services.GetRequiredService<IPeripheralController>();
        controller.RegisterMedium(new StartupMedium(new Identifier("F48120", "0123456789ABCDEF0123456789ABCDEF"), "04A1"));
        var form = await OpenSettings(services);

        // The reset is held as a task and awaited only after its dialog has been closed.
        var reset = form.ResetSettings();
        await WaitFor(() => dialogs.Count == 1);
        dialogs[0].Close();
        await reset;

        Assert.Equal(MediumTechnology.Legic, settings.Get().ApplicationMode);
        Assert.Null(controller.StartupMedium);
    }

    [Fact]
    public async Task TheStatusBarFollowsTheStatesOfThePeripheral()
    {
        var services = Start();
        var bar = services.GetRequiredService<StatusBarViewModel>();
        var states = services.GetRequiredService<IEventAggregator>().GetEvent<PeripheralStateEvent>();
        var (connection, card, component) = (bar.IconList[1], bar.IconList[3], bar.IconList[4]);
        // Each published state comes with a predicate that returns false for any input.
        void Publish(PeripheralState state) => states.Publish(new PeripheralStateEventArgs(state, _ => false));

        Publish(PeripheralState.NoMedium);
        await WaitFor(() => !connection.Disabled);
        Assert.True(card.Disabled);
        Publish(PeripheralState.Ready);
        await WaitFor(() => !card.Disabled);
        Publish(PeripheralState.WithComponent);
        await WaitFor(() => !component.Disabled);

        Publish(PeripheralState.WaitForDisconnect);
        // Waiting for disconnect turns every icon off, the connection icon included.
        await WaitFor(() => bar.IconList.All(icon => icon.Disabled));
    }
}
