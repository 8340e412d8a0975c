/*
 * Runs the infrastructure services against real LiteDB files. Each test starts a host on its own
 * data folder, fills it through the services with the helpers below, and checks backups, counts,
 * cascading deletes, project export and import, and update job decryption. Because of the shared
 * xUnit collection, these tests run one after another with the other host-based tests.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Extensions.DependencyInjection;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.Common.Persistence.Storage;
using ObroRio.OssAccess.Domain.Devices.Entities.Update;
using ObroRio.OssAccess.Infrastructure;
using ObroRio.OssAccess.Infrastructure.DataAccess.Base;
using ObroRio.OssAccess.Infrastructure.Update;
using ObroRio.OssAccess.Peripherals.Domain.Devices.Models;
using Xunit;

namespace OssAccess.Tests;

/// <summary>
/// The infrastructure services (071) on the LiteDB repositories (072), as the modules register them,
/// on a database file in a folder of the test's own.
/// </summary>
[Collection(nameof(TestHost))]
public class InfrastructureTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a new, empty temporary folder
    /// for its database and files.
    /// </summary>
    private readonly string dataDirectory = Directory.CreateTempSubdirectory().FullName;

    private static Project AddProject(IServiceProvider services, string name)
    {
        var project = Project.Create(name, "D325", 2, 1, "Bern", null, null);
        services.GetRequiredService<IProjectService>().Add(project);
        return project;
    }

    /// <summary>
    /// Adds one Knob component per flag, with door numbers 1..n and the names "Door 1".."Door n".
    /// The initialized flag is set on each component after Add and then written back with Update.
    /// For example, (true, false) gives Door 1 initialized and Door 2 not.
    /// </summary>
    private static Site AddSite(IServiceProvider services, Project project, int siteId, params bool[] initializedComponents)
    {
        var site = Site.Create(siteId, $"Site {siteId}");
        services.GetRequiredService<ISiteService>().Add(project.Id, site, null, null);
        var components = services.GetRequiredService<IComponentService>();
        for (var door = 0; door < initializedComponents.Length; door++)
        {
            var component = Component.Create(door + 1, [], $"Door {door + 1}", null, 5, 20, ComponentType.Knob);
            components.Add(site.Id, component);
            component.SetInitialized(initializedComponents[door]);
            components.Update(component);
        }

        return site;
    }

    [Fact]
    public async Task ARestoredBackupBringsBackTheDatabaseOfTheBackup()
    {
        var services = TestHost.Start(dataDirectory);
        var projects = services.GetRequiredService<IProjectService>();
        var backups = services.GetRequiredService<IBackupService>();
        AddProject(services, "Office");

        // The backup is copied into the test folder so it stays available after the project and
        // site below are added.
        var backup = (await backups.CreateBackupAsync()).CopyTo(Path.Combine(dataDirectory, "office.bak"));
        AddSite(services, AddProject(services, "Garage"), 7, true, false);
        // The restore has to undo the Garage project and its site, which were added after the
        // backup.
        await backups.RestoreBackupAsync(backup);

        Assert.Equal(["Office"], projects.GetAll().Select(p => p.Name));
        // The archive is locked with the program's key.
        using var zip = new ZipFile(backup.FullName);
        // Reading the entry with no password throws, which shows the database inside the archive
        // is encrypted.
        Assert.Throws<ZipException>(() => zip.GetInputStream(zip.GetEntry("database.db")).ReadByte());
    }

    [Fact]
    public void TheRepositoriesCountTheComponentsAndTheInitializedOnesOfAProjectAndOfASite()
    {
        var services = TestHost.Start(dataDirectory);
        var project = AddProject(services, "Office");
        var hall = AddSite(services, project, 1, true, false, true);
        AddSite(services, project, 2, false);
        AddSite(services, AddProject(services, "Garage"), 1, true);

        // Office has Site 1 with 3 components (2 initialized) and Site 2 with 1 (0 initialized),
        // giving (4, 2). Garage's site also has id 1 but is not counted.
        Assert.Equal((4, 2), services.GetRequiredService<IProjectService>().GetComponentCountAndInitializedCount(project.Id));
        // Only the hall's three doors count here: true, false, true gives (3, 2).
        Assert.Equal((3, 2), services.GetRequiredService<ISiteService>().GetComponentCountAndInitializedCount(hall.Id));
        var loaded = services.GetRequiredService<IProjectService>().Get(project.Id, true, -1);
        // Loading the project with its sites gives the hall's 3 named components and Site 2's
        // single one.
        Assert.Equal([3, 1], loaded.Sites.Select(s => s.Components.Count(c => c.Name != null)));
    }

    [Fact]
    public void DeletingAProjectDeletesItsSitesAndComponentsAndLeavesTheOthers()
    {
        var services = TestHost.Start(dataDirectory);
        var office = AddProject(services, "Office");
        AddSite(services, office, 1, true, true);
        var garage = AddProject(services, "Garage");
        AddSite(services, garage, 1, true);

        services.GetRequiredService<IProjectService>().Delete(office.Id);

        Assert.Equal(["Garage"], services.GetRequiredService<IProjectService>().GetAll().Select(p => p.Name));
        // A deleted project's id counts (0, 0), so its components went with it.
        Assert.Equal((0, 0), services.GetRequiredService<IProjectService>().GetComponentCountAndInitializedCount(office.Id));
        // Garage's single initialized component is still there.
        Assert.Equal((1, 1), services.GetRequiredService<IProjectService>().GetComponentCountAndInitializedCount(garage.Id));
    }

    [Fact]
    public async Task AnExportedProjectIsImportedWithItsSitesAndComponents()
    {
        var services = TestHost.Start(dataDirectory);
        var office = AddProject(services, "Office");
        AddSite(services, office, 4, true, false);
        var export = services.GetRequiredService<IProjectExportService>();

        // The exported project file is copied out so it can be imported into another project.
        var file = (await export.Export(services.GetRequiredService<IProjectService>().Get(office.Id, true, -1)))
            .CopyTo(Path.Combine(dataDirectory, "office.sod"));
        var target = AddProject(services, "Copy");
        await export.ImportToProject(file, target);

        var imported = services.GetRequiredService<IProjectService>().Get(target.Id, true, -1);
        Assert.Equal(["Site 4"], imported.Sites.Select(s => s.Name));
        Assert.Equal(["Door 1", "Door 2"], imported.Sites.Single().Components.Select(c => c.Name));
        // Import fills the existing target project and adds no project of its own, so only Office
        // and Copy remain.
        Assert.Equal(2, services.GetRequiredService<IProjectService>().GetAll().Count());
    }

    [Fact]
    public async Task AProjectFileWhoseDatabaseCannotBeReadLeavesTheProgramOnItsOwnDatabase()
    {
        var services = TestHost.Start(dataDirectory);
        AddProject(services, "Office");
        var file = new FileInfo(Path.Combine(dataDirectory, "other.sod"));
        // Builds a project archive whose database.db holds 20000 zero bytes, which cannot be
        // opened as a database.
        using (var zip = new ZipService(file.OpenWrite(), true))
        {
            await zip.AddEntryAsync(new MemoryStream(new byte[20000]), "database.db");
        }

        await Assert.ThrowsAnyAsync<Exception>(() => services.GetRequiredService<IProjectExportService>().ImportProjectData(file));

        // Even after the failed import, the program's own database still shows only Office.
        Assert.Equal(["Office"], services.GetRequiredService<IProjectService>().GetAll().Select(p => p.Name));
    }

    [Fact]
    public async Task AnUpdateWhoseJobFileIsNotEncryptedForTheProgramsCertificateFails()
    {
        var services = TestHost.Start(dataDirectory);
        // The downloaded job file's key is not one the certificate's private key unwraps.
        Directory.CreateDirectory(Path.Combine(dataDirectory, "updates"));
        // The job file is two four-byte integers followed by 304 zero bytes, 312 bytes in all.
        File.WriteAllBytes(Path.Combine(dataDirectory, "updates", "jrv108.job"), [.. BitConverter.GetBytes(256), .. BitConverter.GetBytes(16), .. new byte[304]]);
        var manager = new UpdateManager<GetUpdateForPeripheral>(null, services.GetRequiredService<IFileTransformation>(), services.GetRequiredService<IStorageAdapter>());

        // A job file that cannot be decrypted makes UpdateDeviceAsync return false; the exception
        // does not reach the caller.
        Assert.False(await manager.UpdateDeviceAsync([new UpdateItem(new SoftwareFile { Filename = "jrv108.job" })]));
    }
}
