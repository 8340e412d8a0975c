/*
 * An Autofac module that binds the license key provider, MAC address provider and client id store
 * to their interfaces.
 */
using Autofac;

namespace ObroRio.EasyAccess.Common.Licensing
{
    public class LicensingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // With InstancePerLifetimeScope, resolutions within one lifetime scope share a single
            // instance.
            builder.RegisterType<LicenseKeyProvider>().As<ILicenseKeyProvider>().InstancePerLifetimeScope();
            builder.RegisterType<MacAddressProvider>().As<IMacAddressProvider>().InstancePerLifetimeScope();
            builder.RegisterType<ClientIdStore>().As<IClientIdStore>().InstancePerLifetimeScope();
        }
    }
}
