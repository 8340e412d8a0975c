/*
 * Builds the import/export service graph for tests with no database behind it. Context replaces
 * each writable IDbSet property of SoltaTra with an empty InMemoryDbSet and then seeds it. Build
 * wires mocked import and repository units of work to that same context, so exporter and importer
 * read and write one shared object graph. Seeding, SetEntityState with Added and bulk inserts all
 * go through Add, and SaveChanges numbers new rows through AssignKeys. Call Context first and pass
 * its result to Build.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using Utility.Logging;
using RepositoryUnitOfWork = ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWork;
using RepositoryUnitOfWorkFactory = ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWorkFactory;

namespace EasyAccess.Tests.ImportExport
{
    /// <summary>
    /// The services container with the import/export modules (CommonModule, ImportServicesModule)
    /// over a context whose every set is in memory. The import unit of work adds what the steps
    /// insert to the sets of its type and hands out keys on save, as the database would.
    /// </summary>
    internal static class ImportExportContainer
    {
        /// <summary>
        /// Every writable set is replaced before seeding, so each set exists and is empty when the
        /// entities are added.
        /// </summary>
        public static SoltaTra Context(params object[] entities)
        {
            var context = ServicesContainer.Context();
            foreach (var property in SetProperties())
            {
                var type = property.PropertyType.GetGenericArguments()[0];
                // An empty array of the set's element type, passed to the InMemoryDbSet
                // constructor as its starting items.
                var items = Array.CreateInstance(type, 0);
                property.SetValue(context, Activator.CreateInstance(typeof(InMemoryDbSet<>).MakeGenericType(type), items));
            }

            foreach (var entity in entities)
            {
                Add(context, entity);
            }

            return context;
        }

        public static IContainer Build(SoltaTra context, Philosophy philosophy)
        {
            var importUnitOfWork = new Mock<IImportUnitOfWork>();
            importUnitOfWork.Setup(u => u.Context).Returns(context);
            // Only the Added state is matched. Other state changes hit Moq's default setup and
            // leave the sets untouched.
            importUnitOfWork.Setup(u => u.SetEntityState(It.IsAny<object>(), EntityState.Added)).Callback<object, EntityState>((e, s) => Add(context, e));
            // Keys appear only on SaveChanges, so an entity that is added but not yet saved still
            // has Id 0.
            importUnitOfWork.Setup(u => u.SaveChanges()).Callback(() => AssignKeys(context));
            // One setup is made for each IBulkInsert<T> that the import unit of work implements.
            // The generic helper is built per T by reflection because T is known only at run time.
            foreach (var bulk in typeof(IImportUnitOfWork).GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IBulkInsert<>)))
            {
                typeof(ImportExportContainer).GetMethod(nameof(SetupBulkInsert), BindingFlags.NonPublic | BindingFlags.Static)
                    .MakeGenericMethod(bulk.GetGenericArguments()).Invoke(null, new object[] { importUnitOfWork, context });
            }

            var importFactory = new Mock<IUnitOfWorkFactory>();
            // Every call returns the same mock, so all import steps share one unit of work and one
            // context.
            importFactory.Setup(f => f.CreateImportUnitOfWork()).Returns(importUnitOfWork.Object);
            var repositoryUnitOfWork = new Mock<RepositoryUnitOfWork>();
            repositoryUnitOfWork.Setup(u => u.Context).Returns(context);
            var repositoryFactory = new Mock<RepositoryUnitOfWorkFactory>();
            repositoryFactory.Setup(f => f.Create()).Returns(repositoryUnitOfWork.Object);
            var loggerFactory = new Mock<ILoggerFactory>();
            // Any logger name gets a NullLogger.
            loggerFactory.Setup(f => f.GetLogger(It.IsAny<string>())).Returns(new NullLogger());

            return ServicesContainer.Build(context, philosophy, builder =>
            {
                builder.RegisterModule<CommonModule>();
                builder.RegisterModule<ImportServicesModule>();
                builder.RegisterInstance(importFactory.Object).As<IUnitOfWorkFactory>();
                builder.RegisterInstance(repositoryFactory.Object).As<RepositoryUnitOfWorkFactory>();
                builder.RegisterInstance(loggerFactory.Object).As<ILoggerFactory>();
                // DefaultValue.Mock makes members that return interfaces give nested mocks instead
                // of null.
                builder.RegisterInstance(new Mock<IPreventExitService> { DefaultValue = DefaultValue.Mock }.Object).As<IPreventExitService>();
                // The system log is written through the EF change tracker, which an in-memory context lacks.
                builder.RegisterInstance(Mock.Of<ILoggingManager>()).As<ILoggingManager>();
            });
        }

        private static void SetupBulkInsert<T>(Mock<IImportUnitOfWork> unitOfWork, SoltaTra context)
        {
            // The items are copied with ToList before they are added, so a lazy sequence is
            // enumerated only once.
            unitOfWork.As<IBulkInsert<T>>().Setup(u => u.BulkInsert(It.IsAny<IEnumerable<T>>()))
                .Callback<IEnumerable<T>>(items => items.ToList().ForEach(item => Add(context, item)));
        }

        private static IEnumerable<PropertyInfo> SetProperties()
        {
            // Only generic IDbSet<> properties with a setter count as sets. Read-only ones are
            // skipped by Context, Add and AssignKeys.
            return typeof(SoltaTra).GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(IDbSet<>) && p.CanWrite);
        }

        /// <summary>
        /// An entity goes into every set of its type or of a base of it, as the sets of one table do.
        /// </summary>
        private static void Add(SoltaTra context, object entity)
        {
            foreach (var property in SetProperties().Where(p => p.PropertyType.GetGenericArguments()[0].IsInstanceOfType(entity)))
            {
                var set = property.GetValue(context);
                // The check keeps an entity that reaches Add twice, for example through seeding
                // and then SetEntityState, from being listed twice in one set.
                if (!((System.Collections.IEnumerable)set).Cast<object>().Contains(entity))
                {
                    // Add is looked up by name on the set's runtime type, because the element type
                    // is known only at run time.
                    set.GetType().GetMethod("Add").Invoke(set, new[] { entity });
                }
            }
        }

        private static void AssignKeys(SoltaTra context)
        {
            foreach (var property in SetProperties())
            {
                var entities = ((System.Collections.IEnumerable)property.GetValue(context)).OfType<IEntity<int>>().ToList();
                // Each new entity takes one more than the current maximum of its set, and that
                // maximum includes keys given earlier in the loop. With ids 3, 0, 0 the new
                // entities get 4 and 5. An entity held in several sets gets its key from the first
                // set processed and is no longer 0 in the others.
                foreach (var entity in entities.Where(e => e.Id == 0))
                {
                    entity.Id = entities.Max(e => e.Id) + 1;
                }
            }
        }
    }
}
