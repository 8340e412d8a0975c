/*
 * Wires Autofac modules into a shared catalog. AddModularity registers one catalog instance as
 * IModuleCatalog and returns it. AddModule, called afterwards with that catalog, creates the
 * module once, records it with its type name and assembly, and registers that same instance with
 * the container builder.
 */
using System.Reflection;
using Autofac;
using Autofac.Core;

namespace ObroRio.OssAccess.Core.Modularity;

public static class ModuleExtension
{
    public static IModuleCatalog AddModularity(this ContainerBuilder containerBuilder)
    {
        var moduleCatalog = new ModuleCatalog();
        containerBuilder.RegisterInstance(moduleCatalog).As<IModuleCatalog>().SingleInstance();
        return moduleCatalog;
    }

    public static void AddModule<TModule>(this ContainerBuilder containerBuilder, IModuleCatalog moduleCatalog)
        where TModule : IModule, new()
    {
        var module = new TModule();
        moduleCatalog.AddModule(new ModuleInfo(typeof(TModule).Name,
                                               typeof(TModule).Assembly,
                                               module));
        containerBuilder.RegisterModule(module);
    }
}

public record ModuleInfo(string Name, Assembly Assembly, IModule Module);
