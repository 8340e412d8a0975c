/*
 * Registers the data layer with Autofac: each concrete class in this module's assembly whose name
 * ends in "Repository" is registered per dependency, and it is keyed by philosophy when a
 * PhilosophySpecificAttribute supplies any. The unit-of-work factories, the repository factory,
 * the tracking and unit-of-work services and the facade are registered after the scan.
 * GetTypePhilosophies gives the scan loop the distinct philosophies for each type. Within one
 * lifetime scope, UnitOfWork and the UnitOfWorkTracking it receives on activation are shared
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;

namespace ObroRio.EasyAccess.Data.DataLayer
{
    public class DataLayerModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // ThisAssembly is the assembly of this module's type. Matching is by name suffix only,
            // so a concrete class named e.g. OrderRepository is picked up whether or not it
            // implements any interface.
            Type[] registrableTypes =
                    this.ThisAssembly.GetTypes()
                    .Where(
                        t =>
                        t.IsClass && !t.IsAbstract
                        && t.Name.EndsWith("Repository")).ToArray();

            foreach (Type t in registrableTypes)
            {
                var philosophies = this.GetTypePhilosophies(t);
                if (philosophies.Any())
                {
                    var interfaces = t.GetInterfaces();
                    // Each pair of philosophy and interface gets its own keyed registration, so a
                    // type with 2 philosophies and 3 interfaces yields 6 registrations. Resolving
                    // one of them needs both the key and the interface.
                    foreach (var phi in philosophies)
                    {
                        foreach (Type tt in interfaces)
                        {
                            builder.RegisterType(t)
                                .Keyed(phi, tt)
                                .AsSelf()
                                .InstancePerDependency();
                        }
                    }
                }
                else
                {
                    // Types without philosophies can be resolved unkeyed through any interface
                    // they implement, as well as by their own type.
                    builder.RegisterType(t)
                        .AsImplementedInterfaces()
                       .AsSelf()
                        .InstancePerDependency();
                }
            }

            builder.RegisterType<Repositories.UnitOfWorkFactory>()
               .As<Repositories.IUnitOfWorkFactory>()
              .InstancePerDependency();

            builder.RegisterType<Resolvers.RepositoryFactory>()
                .As<Resolvers.IRepositoryFactory>()
                .InstancePerLifetimeScope();

            builder.RegisterType<UnitOfWorks.UnitOfWorkFactory>()
                .As<UnitOfWorks.IUnitOfWorkFactory>()
                .InstancePerDependency();

            builder.RegisterType<Repositories.UnitOfWorkTracking>()
                .AsSelf()
                .InstancePerLifetimeScope();

            // The unit of work is built with a fixed connection string name and there is one per
            // lifetime scope. OnActivating hands it that scope's UnitOfWorkTracking, so the two
            // share a scope.
            builder.Register(cr => new Repositories.UnitOfWork("GarveDexAccess"))
                .As<Repositories.IUnitOfWork>()
                .AsSelf()
                 .InstancePerLifetimeScope()
                .OnActivating(e =>
                    {
                        e.Instance.Tracking = e.Context.Resolve<UnitOfWorkTracking>();
                    });

            // Unlike UnitOfWork, the import unit of work is given no tracking on activation.
            builder.Register(cr => new UnitOfWorks.Imports.ImportUnitOfWork("GarveDexAccess"))
                .As<UnitOfWorks.Imports.IImportUnitOfWork>()
                .AsSelf()
                 .InstancePerLifetimeScope();

            // No lifetime is set here, so Autofac's default of a new instance per dependency
            // applies.
            builder.RegisterType<Facades.PersonManagementFacade>()
                .AsImplementedInterfaces();
        }

        /// <summary>
        /// Reads attributes including inherited ones, skips any whose Philosophies is null or
        /// empty, and removes duplicates: attributes listing [A, B] and [B] give [A, B]. An empty
        /// array sends the type to the unkeyed branch of Load.
        /// </summary>
        private Philosophy[] GetTypePhilosophies(Type type)
        {
            var result = type.GetCustomAttributes(true).OfType<PhilosophySpecificAttribute>().ToList();

            var phis = new List<Philosophy>();
            foreach (var a in result)
            {
                if (a.Philosophies != null && a.Philosophies.Any())
                {
                    phis.AddRange(a.Philosophies);
                }
            }

            return phis.Distinct().ToArray();
        }
    }
}
