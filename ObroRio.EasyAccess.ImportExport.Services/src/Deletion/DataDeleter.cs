/*
 * Runs embedded SQL scripts that either delete the data of the current lockingplan, optionally
 * with the people selected for it, or delete all data. Each public method holds an exit block
 * around the whole operation. It reads scripts from this assembly's manifest resources, raises the
 * database command timeout on the context it uses, and puts the previous timeout back afterwards.
 * Lockingplan deletion uses the injected import unit of work's context. Full deletion resolves a
 * unit of work from a new child lifetime scope, so it runs on a separate context.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.People;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ObroRio.EasyAccess.ImportExport.Services.Deletion
{
    /// <summary>
    /// This class is designed to perform the deletion process for every Table  
    /// </summary>
    public class DataDeleter
    {
        /// <summary>
        /// The injected import unit of work.
        /// </summary>
        private readonly IImportUnitOfWork unitOfWork;

        /// <summary>
        /// The lockingplan manager
        /// </summary>
        private readonly ILockingplanManager lockingPlanManager;

        /// <summary>
        /// The service preventing the application from exiting.
        /// </summary>
        private readonly IPreventExitService preventExitService;
        /// <summary>
        /// Parent scope from which DoAllDataDeletion opens a child scope to resolve its own
        /// IUnitOfWork, rather than using the injected import unit of work.
        /// </summary>
        private readonly ILifetimeScope scope;
        /// <summary>
        /// Initializes a new instance of the <see cref="DataDeleter" /> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="lockingPlanManager">The lockingplan manager.</param>
        /// <param name="preventExitService">The prevent exit service.</param>
        /// <param name="scope">The lifetime scope.</param>
        public DataDeleter(IImportUnitOfWork unitOfWork, ILockingplanManager lockingPlanManager, IPreventExitService preventExitService, ILifetimeScope scope)
        {
            this.unitOfWork = unitOfWork;
            this.lockingPlanManager = lockingPlanManager;
            this.preventExitService = preventExitService;
            this.scope = scope;
        }

        /// <summary>
        /// Starts the deletion for the current lockingplan
        /// </summary>
        /// <param name="reportMessage">The report message.</param>
        /// <param name="deletePersonalData">indicator for personal data deletion</param>
        public void DoLockingPlanDeletion(MessageBuilder reportMessage, bool deletePersonalData)
        {
            // The exit block lasts until this using block ends, so it covers reading the scripts,
            // running the SQL and restoring the timeout.
            using (this.preventExitService.StartBlocking())
            {
                // Read once; its Id fills {0} in both the people-selection script and the main
                // lockingplan script.
                Lockingplan lockingPlan = this.lockingPlanManager.GetCurrentLockingplanDetails();
                var context = this.unitOfWork.Context;

                var assembly = Assembly.GetExecutingAssembly();

                var selectPeopleSql = string.Empty;
                var deletePeopleSql = string.Empty;

                // When false, both partial scripts stay empty strings and are passed as {1} and
                // {2} of the main script.
                if (deletePersonalData)
                {
                    using (var selectScriptStream = assembly.GetManifestResourceStream("ObroRio.EasyAccess.ImportExport.Services.SQLScripts.SelectPeopleForDeletionPartialScript.sql"))
                    {
                        if (selectScriptStream != null)
                        {
                            // string.Format requires every literal brace in the selection script
                            // to be doubled, or a FormatException is thrown; for lockingplan Id
                            // 12, each {0} becomes 12.
                            selectPeopleSql = string.Format(new StreamReader(selectScriptStream).ReadToEnd(),
                                lockingPlan.Id);
                        }
                    }

                    using (var deleteScriptStream = assembly.GetManifestResourceStream("ObroRio.EasyAccess.ImportExport.Services.SQLScripts.DeletePeoplePartialScript.sql"))
                    {
                        if (deleteScriptStream != null)
                        {
                            // Not formatted itself, and later passed as a format argument, whose
                            // text is not parsed again, so braces in this script reach the final
                            // SQL unchanged.
                            deletePeopleSql = new StreamReader(deleteScriptStream).ReadToEnd();
                        }
                    }
                }

                // Saved because the context comes from the shared unit of work, and other commands
                // on it should not keep the longer timeout.
                var commandTimeout = context.Database.CommandTimeout;
                try
                {
                    // If the resource is missing, no SQL runs and the method returns without an
                    // error.
                    using (var scriptStream = assembly.GetManifestResourceStream("ObroRio.EasyAccess.ImportExport.Services.SQLScripts.DeleteLockingPlanScript.sql"))
                    {
                        if (scriptStream != null)
                        {
                            // EF6 measures this in seconds, so commands on this context may run
                            // for up to ten minutes until the finally block restores the value.
                            context.Database.CommandTimeout = 600;
                            // Placeholders of the main script: {0} is the lockingplan Id, {1} the
                            // formatted selection SQL, and {2} the delete SQL.
                            var script = string.Format(new StreamReader(scriptStream).ReadToEnd(),
                                lockingPlan.Id, selectPeopleSql, deletePeopleSql);

                            context.Database.ExecuteSqlCommand(script);
                        }
                    }
                }
                finally
                {
                    // Runs even when the command throws, so the context always returns to its
                    // earlier timeout.
                    context.Database.CommandTimeout = commandTimeout;
                }
            }
        }

        /// <summary>
        /// Starts the deletion of all data including administration data
        /// </summary>
        public void DoAllDataDeletion()
        {
            using (this.preventExitService.StartBlocking())
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Unlike the lockingplan script, this script is never passed through
                // string.Format, so its braces need no escaping.
                using (var scriptStream = assembly.GetManifestResourceStream("ObroRio.EasyAccess.ImportExport.Services.SQLScripts.DeleteAllData.sql"))
                {
                    if (scriptStream == null)
                    {
                        // A missing resource ends the call quietly, before any scope or context is
                        // created.
                        return;
                    }

                    var script = new StreamReader(scriptStream).ReadToEnd();

                    // The unit of work and its context live only inside this scope and are
                    // released when it is disposed.
                    using (var disposableScope = this.scope.BeginLifetimeScopeWithTracking())
                    {
                        var context = disposableScope.Resolve<IUnitOfWork>().Context;
                        var commandTimeout = context.Database.CommandTimeout;
                        try
                        {
                            // Same ten-minute limit as lockingplan deletion, applied only to this
                            // scoped context.
                            context.Database.CommandTimeout = 600;
                            context.Database.ExecuteSqlCommand(script);
                        }
                        finally
                        {
                            // Restored before the scope is disposed, even when the script fails.
                            context.Database.CommandTimeout = commandTimeout;
                        }
                    }

                }
            }
        }
    }
}
