/*
 * Autofac module that registers HostSystemManager under each interface it implements, creating a
 * new instance for every resolution; OnInitialized does nothing.
 */
using System;
using Autofac;
using GalleTec.Utility.IoC.Abstractions;

namespace ObroRio.OssAccess.ImportExport.HostSystem;

public class ImportExportHostSystemModule : Module, IModule
{
    public void OnInitialized(IServiceProvider serviceProvider)
    {
    }

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<HostSystemManager>()
            .AsImplementedInterfaces()
            .InstancePerDependency();

        base.Load(builder);
    }
}
