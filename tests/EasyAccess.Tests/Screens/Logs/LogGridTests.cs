using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Infrastructure;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging;
using ObroRio.EasyAccess.Data.Model.Logging;
using Xunit;

namespace EasyAccess.Tests.Screens.Logs
{
    /// <summary>
    /// The three log grids load through the logging manager: the error log lists every error, the
    /// system and management logs each list the entries of their own log type.
    /// </summary>
    public class LogGridTests
    {
        [Fact]
        public void LoggedEntries_ShowInTheGridOfTheirKindOnly_AndTheErrorLogListsEveryError()
        {
            // Saving an entry needs the EF model, so the entry repository keeps what the manager writes in a list.
            var written = new List<LogEntry>();
            var entries = new Mock<ILogEntryRepository>();
            entries.Setup(r => r.CreateNew()).Returns(() => new LogEntry());
            entries.Setup(r => r.InsertOrUpdate(It.IsAny<LogEntry>())).Callback<LogEntry>(written.Add);
            entries.Setup(r => r.All).Returns(() => written.AsQueryable());
            var context = ServicesContainer.Context();
            context.ErrorLogs = new InMemoryDbSet<ErrorLog>(new ErrorLog { Id = 1, ErrorMessage = "timeout" }, new ErrorLog { Id = 2, ErrorMessage = "refused" });

            using (var container = ServicesContainer.Build(context, Philosophy.Standard, b => b.RegisterInstance(entries.Object).As<ILogEntryRepository>()))
            {
                var manager = container.Resolve<ILoggingManager>();
                manager.CreateNewSystemLog(5, "backup done");
                manager.CreateNewManagementLog("plan renamed");

                // As the system and management grids load their rows.
                var system = manager.GetAllLogEntryFullDetails(LogType.SystemLog).ToArray();
                var management = manager.GetAllLogEntryFullDetails(LogType.ManagementLog).ToArray();

                Assert.Equal("backup done", Assert.Single(system).Content);
                Assert.Equal(5, system[0].EventId);
                Assert.Equal("plan renamed", Assert.Single(management).Content);
                Assert.Null(management[0].EventId);
                Assert.Equal(new[] { "timeout", "refused" }, manager.GetAllErrorLogFullDetails().Select(e => e.ErrorMessage));
            }
        }

        [Fact]
        public void ErrorTheDatabaseRefuses_IsTakenBackOutOfTheUnitOfWork()
        {
            var entry = new ErrorLog();
            var errors = new Mock<IErrorLogRepository>();
            errors.Setup(r => r.CreateNew<ErrorLog>()).Returns(entry);
            var unitOfWork = new Mock<IUnitOfWork>();
            unitOfWork.Setup(u => u.SaveChanges()).Throws(new DataException("connection lost"));
            // The entry falls back to the error file; the file is put back as it was afterwards.
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxdaNix", "IxdaNixErrors.log");
            var before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                new ExceptionHandler(errors.Object, new Mock<ICurrentUserManager>().Object, unitOfWork.Object).HandleException(new InvalidOperationException("failed"));

                // left pending, the next save of the shared unit of work would store it beside the file copy
                errors.Verify(r => r.RevertChanges(entry), Times.Once);
            }
            finally
            {
                if (before == null) File.Delete(file); else File.WriteAllBytes(file, before);
            }
        }
    }
}
