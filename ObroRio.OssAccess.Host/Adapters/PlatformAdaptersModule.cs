/*
 * Registers the host's file, preference and update adapters and the serial port watch in Autofac.
 */
using Autofac;

namespace ObroRio.OssAccess.Host.Adapters;

/// <summary>
/// Registers the platform adapters the infrastructure part asks for, and the serial device watch.
/// </summary>
public class PlatformAdaptersModule(string dataDirectory, string fileDirectory) : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Created at registration so FileFolderAdapter can enumerate and write the folder from its
        // first call.
        Directory.CreateDirectory(fileDirectory);
        // Each adapter is one pre-built instance under all its interfaces, so the file, save and
        // folder pickers share one folder.
        builder.RegisterInstance(new SystemFilePaths(dataDirectory)).AsImplementedInterfaces();
        builder.RegisterInstance(new PreferencesAdapter(dataDirectory)).AsImplementedInterfaces();
        builder.RegisterInstance(new FileFolderAdapter(fileDirectory)).AsImplementedInterfaces();
        builder.RegisterType<MicrosoftStoreAdapter>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<WingetAdapter>().AsImplementedInterfaces().SingleInstance();
        // As a hosted service, the host starts its watch loop at startup and cancels it on
        // shutdown.
        builder.RegisterType<SerialDeviceWatcher>().As<IHostedService>().SingleInstance();
    }
}
