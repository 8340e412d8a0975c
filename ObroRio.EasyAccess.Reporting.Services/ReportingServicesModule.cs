using Autofac;

namespace ObroRio.EasyAccess.Reporting.Services
{
    /// <summary>
    /// Autofac module that registers the person report manager the people and media grids use.
    /// </summary>
    public class ReportingServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<PersonReportManager>().As<IPersonReportManager>().InstancePerLifetimeScope();
        }
    }
}
