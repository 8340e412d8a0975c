/*
 * Registers the serial connection setup with Autofac, keyed by the serial connection type's name,
 * giving each resolution a new instance; OnInitialized does nothing.
 */
using System;
using Autofac;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Utility.IoC.Abstractions;

namespace GalleTec.Peripheries.Connector.Serial;

public class PeripheralSerialModule : Module, IModule
{
    public void OnInitialized(IServiceProvider serviceProvider)
    {
    }

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<PeripheralConnectionSetup>()
            .Named<IPeripheralConnectionSetup>(ConnectionTypes.Serial.ToString())
            .InstancePerDependency();
        base.Load(builder);
    }
}
