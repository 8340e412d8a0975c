/*
 * Registers shared presentation services with Autofac, each under its interface only. The dates
 * validator and both component resolvers are created once per container and shared. The editing
 * scope provider, scope factory, both scope managers and the change tracker are created fresh on
 * every resolve.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ViewModels = ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Common
{
    public class CommonModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ViewModels.DatesValidator>()
                               .As<ViewModels.IDatesValidator>()
                               .SingleInstance();

            // InstancePerDependency gives each consumer its own object, so two consumers that need
            // the same instance must pass it along rather than resolve it again.
            builder.RegisterType<EditingScopeProvider>()
                  .As<IEditingScopeProvider>()
                  .InstancePerDependency();

            builder.RegisterType<SeaScopeFactory>()
                  .As<ISeaScopeFactory>()
                  .InstancePerDependency();

            // SingleInstance components live as long as the owning container, and every resolver
            // of the interface receives the same object.
            builder.RegisterType<ComponentResolver>()
                   .As<IComponentResolver>()
                   .SingleInstance();

            builder.RegisterType<PhilosophyComponentResolver>()
                .As<IPhilosophyComponentResolver>()
                .SingleInstance();

            builder.RegisterType<ChildScopeManager>()
                   .As<IChildScopeManager>()
                   .InstancePerDependency();

            builder.RegisterType<SameScopeManager>()
                   .As<ISameScopeManager>()
                   .InstancePerDependency();

            builder.RegisterType<ViewModels.DtoChangeTracker>()
                   .As<ViewModels.IDtoChangeTracker>()
                   .InstancePerDependency();
        }
    }
}
