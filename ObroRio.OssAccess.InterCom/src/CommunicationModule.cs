/*
 * Registers the peripheral communication types with Autofac. It adds one shared
 * PeripheralController under every interface it implements, a fresh PeripheralStateMachine on each
 * resolve, and a factory delegate that builds a SerialConnectionHandler from a service and a
 * connection manager. OnInitialized does nothing.
 */
using Autofac;
using GalleTec.Protocols.InterCom.Service;
using GalleTec.Protocols.SepProtocol.Peripheral.Master;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.InterCom.InterCom;
using System;

namespace ObroRio.OssAccess.InterCom
{
	public class CommunicationModule : Autofac.Module, IOssAccessModule
	{
		public void OnInitialized(IServiceProvider serviceProvider)
		{
		}

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<PeripheralController>()
               .AsImplementedInterfaces()
               .SingleInstance();

            // The controller is a single instance, so it receives one machine, created when the
            // controller itself is constructed.
            builder.RegisterType<PeripheralStateMachine>()
              .As<IPeripheralStateMachine>()
              .InstancePerDependency();

            builder.Register<Func<IInterComService, IPeripheralConnectionManager, IPeripheralConnectionHandler>>(c =>
            {
                return (a, b) =>
                {
                    return new SerialConnectionHandler(a, b);
                };
            })
            .InstancePerDependency();

            base.Load(builder);
        }
    }
}
