/*
 * Registers ConnectionSetup with Autofac under the serial connection-type key, giving a new
 * instance on each resolution; OnInitialized does nothing.
 */
using Autofac;
using ObroRio.OssAccess.Core.Modularity;
using ObroRio.OssAccess.Domain.Communication;
using System;

namespace ObroRio.OssAccess.InterCom.Serial
{
	public class InterComSerialModule : Module, IOssAccessModule
	{
		public void OnInitialized(IServiceProvider serviceProvider)
		{
		}

		protected override void Load(ContainerBuilder builder)
		{
			builder.RegisterType<ConnectionSetup>().Keyed<IPeripheralConnectionSetup>(ConnectionTypes.Serial).InstancePerDependency();
			base.Load(builder);
		}
	}
}
