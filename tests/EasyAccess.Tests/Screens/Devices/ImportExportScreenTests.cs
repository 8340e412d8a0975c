/*
 * Tests of the export options dialog, the plan choice offered after an export, and the summary the
 * import service leaves. Each test gets its own folder under the system temp path, which Dispose
 * deletes recursively. The export test mocks the registry, the plan manager and the user's
 * permission, and catches close messages from the static messenger. The import test writes an
 * archive with one container and reads it into an empty context through a second container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.ImportExport;
using EasyAccess.Tests.Services;
using GalaSoft.MvvmLight.Messaging;
using Moq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Export;
using ObroRio.EasyAccess.Presentation.Export.ViewModels;
using Xunit;

namespace EasyAccess.Tests.Screens.Devices
{
    /// <summary>
    /// The export options dialog and the plan choice after an export (049), and the summary the import
    /// screen shows (051, through the import service it runs).
    /// </summary>
    public class ImportExportScreenTests : IDisposable
    {
        /// <summary>
        /// A new folder per test instance, named by a GUID so that tests never share files.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void ExportOptions_NameTheFileByOperationAndPlan_AndCloseOnlyWithAPath()
        {
            // The registry supplies the remembered export folder, so the default file name starts
            // there.
            var registry = new Mock<IUserRegistrySettings>();
            registry.Setup(r => r.GetRegistryValue("Export Path")).Returns(folder);
            var plans = new Mock<ILockingplanManager>();
            plans.Setup(p => p.GetCurrentLockingplanDetails()).Returns(new Lockingplan { LockingplanNumber = "4711", PhilosophyId = 7 });
            var user = new Mock<ICurrentUserManager>();
            // Only the permission with this id is granted; the mock returns false for any other.
            user.Setup(u => u.CanExecute(9503)).Returns(true);
            var options = new ExportOptionsViewModel(null, plans.Object, registry.Object, user.Object, new NullLogger());
            var closed = new List<DialogResult>();
            // The default messenger is static, so the registration is removed in finally;
            // otherwise later tests would still collect messages here.
            Messenger.Default.Register<ModalWindowCloseMessage>(closed, m => closed.Add(m.Result));
            try
            {
                // A foreign plan (philosophy id 7) gets an F before its number.
                Assert.Matches("^" + Regex.Escape(folder + Path.DirectorySeparatorChar) + @"People_F4711_\d{6}_\d{6}\.csv$", options.FolderPath);
                Assert.Equal(LockingPlanExportOperation.IncludingPersonalData, options.LockingPlanExportOperationSelectedOption);
                Assert.True(options.IsExportLockingPlanAllowed);
                // Switching to plan export rebuilds the name without the People_ prefix and with
                // the .seadata extension.
                options.SelectedExportOperation = ExportOperation.ExportLockingPlanOption;
                Assert.Matches(@"[\\/]F4711_\d{6}_\d{6}\.seadata$", options.FolderPath);

                // With an empty path, execute sends no close message.
                options.FolderPath = string.Empty;
                options.ExecuteCommand.Execute(null);
                Assert.Empty(closed);

                // The chosen file lies in a folder that exists.
                var chosen = Directory.CreateDirectory(Path.Combine(folder, "chosen")).FullName;
                options.FolderPath = Path.Combine(chosen, "plan.seadata");
                options.ExecuteCommand.Execute(null);
                options.CancelCommand.Execute(null);
                // Execute closes with OK and cancel closes with Cancel, each sending one message.
                Assert.Equal(new[] { "OK", "Cancel" }, closed.Select(r => r.ToString()));
                // Only the folder part of the chosen path is remembered, not the file name.
                registry.Verify(r => r.SetRegistryValue("Export Path", chosen), Times.Once);
            }
            finally
            {
                Messenger.Default.Unregister(closed);
            }
        }

        [Fact]
        public void DeletionAfterExport_OffersThePlansTheLicenceAllows_DefaultingToTheDemoPlan()
        {
            var context = ServicesContainer.Context();
            // The current plan and a demo plan are imported; plan 1200 is not.
            context.Lockingplans = new InMemoryDbSet<Lockingplan>(
                new Lockingplan { Id = ServicesContainer.LockingPlanId, LockingplanNumber = "4711", PhilosophyId = 5, Imported = true },
                new Lockingplan { Id = 2, LockingplanNumber = "80000", PhilosophyId = 1, Imported = true, IsDemoPlan = true },
                new Lockingplan { Id = 3, LockingplanNumber = "1200", PhilosophyId = 7, Imported = false });
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro))
            {
                var plans = container.Resolve<ILockingplanManager>();
                // The view model gets the list from the caller; it does not load plans itself.
                var deletion = new LockingPlanDeletionViewModel(new NullLogger());

                // The exported plan is left out of the plans to switch to; without a mechanics
                // licence only imported plans are offered.
                deletion.SetAvailableLockingPlans(plans.GetAllLockingplanInfos(false, false).Where(p => p.Id != ServicesContainer.LockingPlanId).ToList());
                // Only the demo plan is left to switch to.
                Assert.Equal(new[] { "80000" }, deletion.LockingPlans.Select(p => p.LockingPlanNumber));
                // With a demo plan in the list, it is selected by default.
                Assert.Equal(2, deletion.SelectedLockingPlanId);
                // Neither the plan-deletion option nor the personal-data option starts out set.
                Assert.False(deletion.LockingPlanDeletion || deletion.DeletePersonalData);

                // With the second flag set, plan 1200 is returned. Filtering to it leaves a list
                // without a demo plan.
                deletion.SetAvailableLockingPlans(plans.GetAllLockingplanInfos(false, true).Where(p => p.LockingPlanNumber == "1200").ToList());
                // With no demo plan offered, no plan is selected and the id stays 0.
                Assert.Equal(0, deletion.SelectedLockingPlanId);
            }
        }

        [Fact]
        public void ImportSummary_ReportsTheStatusAndCounts_OrOnlyThatTheFileCouldNotBeOpened()
        {
            var file = Path.Combine(folder, "plan.seadata");
            // A minimal plan with its state, enough for the export to write an archive.
            var plan = new Lockingplan { Id = ServicesContainer.LockingPlanId, LockingplanNumber = "4711", Name = "Office", PhilosophyId = 1, PlanningTypeId = 1, SystemId = 1 };
            plan.State = new LockingPlanState { Id = plan.Id };
            using (var container = ImportExportContainer.Build(ImportExportContainer.Context(plan, plan.State), Philosophy.Standard))
            {
                // The first container exists only to write the file; the import then runs against
                // an empty context.
                container.Resolve<IExportService>().ExportLockingplanToFile(file, Mock.Of<IProgressIndicator>(), LockingPlanExportOperation.NotIncludingPersonalData);
            }

            using (var container = ImportExportContainer.Build(ImportExportContainer.Context(), Philosophy.Standard))
            {
                var import = container.Resolve<IImportService>();
                // A readable archive gives a non-null result.
                Assert.NotNull(import.ImportLockingPlanFromFile(file, Mock.Of<IProgressIndicator>()));
                var summary = import.Message.ToString();
                Assert.Contains("Import status: Import successful", summary);
                // Splitting on spaces and carriage returns copes with CRLF line ends. The last two
                // fields of the plan table's row are checked.
                var planRow = summary.Split('\n').Single(l => l.StartsWith(TableNames.Lockingplan)).Split(new[] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(new[] { "1", "0" }, planRow.Skip(planRow.Length - 2));

                // The same path now holds plain text, which the import cannot open.
                File.WriteAllText(file, "not an archive");
                Assert.Null(import.ImportLockingPlanFromFile(file, Mock.Of<IProgressIndicator>()));
                // The failure result is null, and the message holds no status line.
                Assert.DoesNotContain("Import status", import.Message.ToString());
            }
        }
    }
}
