/*
 * Registers the manager behind IFormattersManager, and each concrete formatter as its own type,
 * one instance per lifetime scope, because FormattersManager resolves formatters by concrete
 * class.
 */
using Autofac;

namespace ObroRio.EasyAccess.Data.Formatters
{
    public class FormattersModule : Module
    {
        protected override void Load(ContainerBuilder builder) {
            base.Load(builder);

            builder.RegisterType<FormattersManager>().As<IFormattersManager>().InstancePerLifetimeScope();

            builder.RegisterType<FocusProFormatter>().InstancePerLifetimeScope();
            builder.RegisterType<FocusFormatter>().InstancePerLifetimeScope();
            builder.RegisterType<StandardFormatter>().InstancePerLifetimeScope();
        }
    }
}
