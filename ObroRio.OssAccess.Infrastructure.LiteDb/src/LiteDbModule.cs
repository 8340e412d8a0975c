/*
 * Autofac module wiring the LiteDB layer: one LiteDbContext for the whole container, and a unit of
 * work and repositories per lifetime scope, all sharing that context.
 */
using Autofac;
using GalleTec.Utility.IoC.Abstractions;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Infrastructure.LiteDb.Repositories;
using System;

namespace ObroRio.OssAccess.Infrastructure.LiteDb
{
    public class LiteDbModule : Module, IModule
    {
        public void OnInitialized(IServiceProvider serviceProvider)
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<LiteDbContext>().As<ILiteDbContext>().SingleInstance();

            builder.RegisterType<UnitOfWork>().As<IUnitOfWork>().InstancePerLifetimeScope();

            builder.RegisterType<ProjectRepository>().As<IProjectRepository>().InstancePerLifetimeScope();
            builder.RegisterType<SiteRepository>().As<ISiteRepository>().InstancePerLifetimeScope();
            builder.RegisterType<FileRepository>().As<IFileRepository>().InstancePerLifetimeScope();

            // Open generic registration: an IRepository for any entity, Project included, resolves
            // to the plain Repository, which adds no eager loading.
            builder.RegisterGeneric(typeof(Repository<,>)).As(typeof(IRepository<,>)).InstancePerLifetimeScope();

            base.Load(builder);
        }
    }
}
