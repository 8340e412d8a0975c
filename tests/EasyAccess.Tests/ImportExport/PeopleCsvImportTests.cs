/*
 * Each test starts from a real export. The constructor seeds a plan, a group, a status and two
 * people, one of them without personal id, group or status. It then builds the import/export
 * container and writes the people CSV to a temporary file. The tests run PeopleCsvDataImporter
 * over that file, either as written or with one row edited, and inspect its prepared rows and
 * result message. Dispose releases the container and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Moq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services;
using Xunit;

namespace EasyAccess.Tests.ImportExport
{
    /// <summary>
    /// The people CSV file as the program writes it (ExportPeople), read back by the importer and
    /// checked as the CSV person import checks it before any row is stored.
    /// </summary>
    public class PeopleCsvImportTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
        private readonly IContainer container;

        public PeopleCsvImportTests()
        {
            var plan = new Lockingplan { Id = Services.ServicesContainer.LockingPlanId };
            var group = new PersonGroup { Id = 2, Name = "Staff" };
            var status = new PersonStatus { Id = 3, Name = "Active" };
            container = ImportExportContainer.Build(ImportExportContainer.Context(
                plan, group, status,
                new Person { Id = 10, FirstName = "Anna", LastName = "Muster", PersonalId = "P-1", Group = group, Status = status, LockingPlans = new List<Lockingplan> { plan } },
                new Person { Id = 11, FirstName = "Ben", LastName = "Beispiel", LockingPlans = new List<Lockingplan> { plan } }), Philosophy.Standard);
            // The export runs in the constructor, so every test reads a freshly written file.
            container.Resolve<IExportService>().ExportPeople(file, Mock.Of<IProgressIndicator>());
        }

        public void Dispose()
        {
            // The container is disposed before the file is deleted.
            container.Dispose();
            File.Delete(file);
        }

        private PeopleCsvDataImporter Importer()
        {
            // Maps the status name Active to 3 and the group name Staff to 2, the ids seeded
            // above, so the importer can turn the names back into ids.
            return new PeopleCsvDataImporter(file, new Dictionary<string, int> { { "Active", 3 } }, new Dictionary<string, int> { { "Staff", 2 } });
        }

        [Fact]
        public void ExportedFile_IsReadBackPersonByPerson()
        {
            var importer = Importer();

            Assert.True(importer.TryPrepareData(), importer.ResultMessage);
            var people = importer.DataToImport.Select(i => i.ObjectToImport).ToArray();
            // Ben has no personal id, group or status, so those fields print as empty and leave
            // three trailing spaces.
            Assert.Equal(new[] { "Anna Muster P-1 2 3", "Ben Beispiel   " },
                people.Select(p => $"{p.FirstName} {p.LastName} {p.PersonalId} {p.GroupId} {p.StatusId}"));
            Assert.All(importer.DataToImport, i => Assert.False(i.HasErrors));
        }

        [Fact]
        public void RowWithoutId_RejectsTheFileWithTheImportersIdError()
        {
            var lines = File.ReadAllLines(file);
            // In the third line of the file, everything before the first comma is cut off, which
            // leaves that row's first field empty.
            lines[2] = lines[2].Substring(lines[2].IndexOf(','));
            File.WriteAllLines(file, lines);
            var importer = Importer();

            // One bad row rejects the whole file, so no row is prepared.
            Assert.False(importer.TryPrepareData());
            Assert.Empty(importer.DataToImport);
            // Trim ignores whitespace around the message.
            Assert.Equal(PeopleImportStrings.BadIdFormat, importer.ResultMessage.Trim());
        }
    }
}
