/*
 * Autofac module that registers the serial device watcher as one shared instance under each
 * interface it implements.
 */
using Autofac;
using GalleTec.Platforms.Windows.Devices;
using GalleTec.Utility.IoC.Abstractions;
using System;

namespace GalleTec.Platforms;

public class PlatformModule : Module, IModule
{
    public void OnInitialized(IServiceProvider serviceProvider) { }

    protected override void Load(ContainerBuilder builder)
    {
        // Single instance means every resolver of the watcher's interfaces receives the same
        // object and therefore the same watcher state.
        builder.RegisterType<SerialDeviceWatcher>().AsImplementedInterfaces().SingleInstance();
        base.Load(builder);
    }
}
