/*
 * Registers Utility and ModalApplicationCommands with Autofac as single shared instances, the
 * latter resolved only through its implemented interfaces.
 */
using Autofac;
using ObroRio.OssAccess.UI.Duotones.Commands;

namespace ObroRio.OssAccess.UI.Duotones;

public class UIDuotonesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<Utility>().SingleInstance();
        builder.RegisterType<ModalApplicationCommands>().AsImplementedInterfaces().SingleInstance();
        base.Load(builder);
    }
}
