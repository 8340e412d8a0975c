/*
 * Imports locking-plan XML built with the container's serializer toolkit, with one record stripped
 * of all its attributes so that it cannot be read. Each test expects
 * ImportSuccessfulWithDataErrors and checks that the readable record still reaches the target
 * context. The first test also reads the statistic's flags and its text summary. The shared Import
 * helper resolves the importer and its collaborators from the container, passing an empty
 * dictionary of streams, a fresh message builder and change tracker, and a mocked progress
 * indicator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using Moq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Import;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using Xunit;

namespace EasyAccess.Tests.ImportExport
{
    public class ImportStatisticTests
    {
        [Fact]
        public void RecordThatCannotBeRead_IsCountedAsNotImportedAndDowngradesTheImport()
        {
            var target = ImportExportContainer.Context();
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                var toolkit = container.Resolve<ISerializerToolkit>();
                // Designations are added straight under the plan element here, while the next two
                // tests wrap their records in the serializer's collection element.
                var plan = toolkit.LockingPlanSerializer.WriteEntity(new Lockingplan { LockingplanNumber = "4712", PhilosophyId = 2, PlanningTypeId = 1, SystemId = 1 });
                plan.Add(toolkit.DesignationSerializer.WriteEntity(new Designation { Id = 1, SeaId = 10, Code = "A" }));
                var unreadable = toolkit.DesignationSerializer.WriteEntity(new Designation { Id = 2, SeaId = 20, Code = "B" });
                // RemoveAttributes strips every attribute of this second designation's element, so
                // it becomes the unreadable record.
                unreadable.RemoveAttributes();
                plan.Add(unreadable);
                var statistic = new ImportLockingplanStatistic();

                var status = Import(container, plan, statistic);

                Assert.Equal(ImportStatus.ImportSuccessfulWithDataErrors, status);
                Assert.Equal(ImportStatisticStatus.SuccessWithDataErrors, statistic.Status);
                Assert.True(statistic.ContainsNotImportedRecords);
                // One record was skipped but none deleted, so only the not-imported flag is set.
                Assert.False(statistic.HasDeletedRecords);
                // The designation row of the summary: imported and not imported records.
                var cells = statistic.GetStatisticString().Split('\n').Single(l => l.StartsWith(TableNames.Designation))
                    .Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                // '\r' is also a separator, so a CRLF line ending leaves no stray cell; the last
                // two cells are 1 and 1.
                Assert.Equal(new[] { "1", "1" }, cells.Skip(cells.Length - 2));
                // Only designation A, the readable one, is stored.
                Assert.Equal("A", target.Designations.Single().Code);
            }
        }

        [Fact]
        public void ComponentStatusThatCannotBeRead_IsCountedAndTheNextOneIsImported()
        {
            var target = ImportExportContainer.Context();
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                var toolkit = container.Resolve<ISerializerToolkit>();
                var plan = toolkit.LockingPlanSerializer.WriteEntity(new Lockingplan { LockingplanNumber = "4713", PhilosophyId = 2, PlanningTypeId = 1, SystemId = 1 });
                var unreadable = toolkit.ComponentStatusSerializer.WriteEntity(new ComponentStatus { Id = 1, Name = "Broken" });
                unreadable.RemoveAttributes();
                // The unreadable status comes first in the collection, so the import has to
                // continue past it to store Defect.
                plan.Add(new XElement(toolkit.ComponentStatusSerializer.CollectionElementName,
                    unreadable, toolkit.ComponentStatusSerializer.WriteEntity(new ComponentStatus { Id = 2, Name = "Defect" })));

                var status = Import(container, plan, new ImportLockingplanStatistic());

                Assert.Equal(ImportStatus.ImportSuccessfulWithDataErrors, status);
                Assert.Equal("Defect", target.ComponentStatuses.Single().Name);
            }
        }

        [Fact]
        public void ComponentTimeProfileThatCannotBeRead_IsCountedAndTheNextOneIsImported()
        {
            var target = ImportExportContainer.Context();
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                var toolkit = container.Resolve<ISerializerToolkit>();
                var serializer = toolkit.ComponentProTimeProfileSerializer;
                var plan = toolkit.LockingPlanSerializer.WriteEntity(new Lockingplan { LockingplanNumber = "4714", PhilosophyId = 2, PlanningTypeId = 1, SystemId = 1 });
                var profile = new StandardAndFocusComponentTimeProfile { Id = 2, Name = "Day", TimeZones = new List<ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone>() };
                // Profile 2 holds one zone from CreateForbiddenTimeZone so it can be read, and it
                // follows the empty profile in the collection.
                profile.TimeZones.Add(profile.CreateForbiddenTimeZone());
                // A profile without time zones is not valid, so reading it throws.
                plan.Add(new XElement(serializer.CollectionElementName,
                    serializer.WriteEntity(new StandardAndFocusComponentTimeProfile { Id = 1, Name = "Empty" }), serializer.WriteEntity(profile)));

                var status = Import(container, plan, new ImportLockingplanStatistic());

                Assert.Equal(ImportStatus.ImportSuccessfulWithDataErrors, status);
                Assert.Equal("Day", target.ComponentTimeProfiles.Single().Name);
            }
        }

        private static ImportStatus Import(IContainer container, XElement plan, ImportLockingplanStatistic statistic)
        {
            // The statistic is passed in so the caller can inspect it after the call, and the
            // returned ImportStatus is the overall result.
            return container.Resolve<ILockingPlanImporter>().ImportLockingPlanFromXElement(
                plan, new Dictionary<string, MemoryStream>(), new MessageBuilder(), Mock.Of<IProgressIndicator>(), statistic,
                container.Resolve<IImportLogger>(), new ChangeTracker(), container.Resolve<IJobManager>(), container.Resolve<ICurrentUserManager>());
        }
    }
}
