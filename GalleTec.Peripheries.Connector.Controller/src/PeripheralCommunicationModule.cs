/*
 * Autofac module that registers the peripheral connection services. The controller and the
 * auto-connect service are single instances, so every consumer shares one connection. The state
 * machine is created per resolve, and the connection-handler factory builds a new
 * SerialConnectionHandler on each call. OnInitialized does nothing.
 */
using System;
using Autofac;
using GalleTec.Peripheries.Connector.Abstractions;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using GalleTec.Utility.IoC.Abstractions;
using Module = Autofac.Module;

// ReSharper disable ArrangeObjectCreationWhenTypeNotEvident

namespace GalleTec.Peripheries.Connector.Controller;

public class PeripheralCommunicationModule : Module, IModule
{
	public void OnInitialized(IServiceProvider serviceProvider)
	{
	}

	protected override void Load(ContainerBuilder builder)
	{
		builder.RegisterType<PeripheralController>()
			.AsImplementedInterfaces()
			.SingleInstance();

		builder.RegisterType<PeripheralStateMachine>()
			.AsImplementedInterfaces()
			.InstancePerDependency();

		// Factory delegate: each invocation creates a new SerialConnectionHandler from the two
		// arguments passed in.
		builder.Register<Func<IInterComService, IPeripheralConnectionManager, IPeripheralConnectionHandler>>(
				c => (a, b) => new SerialConnectionHandler(a,b))
			.InstancePerDependency();

		builder.RegisterType<AutoConnectService>()
			.AsImplementedInterfaces()
			.SingleInstance();

		base.Load(builder);
	}
}
