/*
 * Template for exporting entities to a CSV file. The subclass loads the entities and supplies
 * header names and per-entity values. The base writes them with CsvWriter, reports progress,
 * records a system log entry and appends a result line to the caller's message builder. The UI
 * culture captured at construction is re-applied to the exporting thread, but header names are
 * always collected under the "de" culture. Write failures are logged and reported rather than
 * rethrown, while exceptions from LoadEntityList propagate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public abstract class EntityExporterBase<TEntity>
        where TEntity : IEntity<int>
    {
        private readonly ILogger logger;
        private readonly ILoggingManager loggingManager;
        /// <summary>
        /// Not checked for null; SetProgress is called once per written entity with a 1-based index
        /// and the total.
        /// </summary>
        private readonly IProgressIndicator progress;
        /// <summary>
        /// Captured at construction and re-applied in DoEntityExport to whichever thread runs the
        /// export.
        /// </summary>
        private readonly CultureInfo cultureInfo;

        private IMessageBuilder report;
        private IList<TEntity> entityList;

        public EntityExporterBase(ILogger logger, ILoggingManager loggingManager, IProgressIndicator progress)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (loggingManager == null)
            {
                throw new ArgumentNullException("loggingManager");
            }

            this.logger = logger;
            this.loggingManager = loggingManager;
            this.progress = progress;
            cultureInfo = CultureInfo.CurrentUICulture;
        }

        protected abstract string ExportSuccessfulMessage { get; }

        protected abstract string ExportFailedMessage { get; }

        public IList<TEntity> EntityList
        {
            get
            {
                // Lazily created, so the getter never returns null even after null has been
                // assigned.
                if (this.entityList == null)
                {
                    this.entityList = new List<TEntity>();
                }

                return this.entityList;
            }
            set
            {
                this.entityList = value;
            }
        }

        /// <summary>
        /// For example, formatting "Id" and "Nummer" gives "Id ( Nummer )"; CsvDataAnalyzer reads a
        /// header like that back as "Id".
        /// </summary>
        protected string StringFormat { get { return "{0} ( {1} )"; } }

        public void DoEntityExport(IMessageBuilder reportMessage, string fileName)
        {
            report = reportMessage;
            var csvFile = fileName;
            string resultMsg;

            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            // Runs outside the try block, so a failure here skips both the system log and the
            // report line.
            this.EntityList = this.LoadEntityList();
            var entityListCount = EntityList.Count;
            bool isSuccess;
 
            // Logic with writing
            try
            {
                // Uses UTF-8 without appending, so an existing file at that path is overwritten.
                using (var writer = new CsvWriter(csvFile))
                {
                    var propertiesArray = this.GetPropertiesArray();
                    writer.WriteLine(propertiesArray);

                    var i = 1;
                    foreach (var entity in EntityList)
                    {
                        var valuesArray = this.GetValuesArray(entity);
                        writer.WriteLine(valuesArray);
                        // With 3 entities this reports 1/3, 2/3 and 3/3.
                        progress.SetProgress(i, entityListCount);
                        i++;
                    }
                }

                isSuccess = true;
                resultMsg = SystemLogMessage.ExportCsvSuccessResult;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error during export to CSV");
                isSuccess = false;
                resultMsg = ex.Message;
                // Writes through AppendMessage, which skips a null report.
                this.AppendMessage("Error during export to CSV");
            }

            // Written in both outcomes, carrying either the success text or the exception message.
            this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.ExportCsv, string.Format(SystemLogMessage.ExportCsv, resultMsg), true);

            if (isSuccess)
            {
                // The date and time come from DateTime.Now, formatted under the current culture.
                this.AppendMessage(string.Format("{0} {1} {2}", this.ExportSuccessfulMessage, DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()));
            }
            else
            {
                // On failure the report ends up holding the generic error line followed by this
                // message.
                this.AppendMessage(MediaExportStrings.ExportFailed);
            }
        }

        private void AppendMessage(string message)
        {
            if (this.report == null)
            {
                return;
            }

            this.report.AppendLine(message);
        }

        protected abstract IList<TEntity> LoadEntityList();

        protected abstract string[] CollectProperties();

        protected abstract string[] GetValuesArray(TEntity entity);

        private string[] GetPropertiesArray()
        {
            var cultureForPropertiesArray = Thread.CurrentThread.CurrentUICulture;

            // Header names are built from "de" resources whatever the user's culture, then the
            // previous culture is put back.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de");
            var properties = this.CollectProperties();
            Thread.CurrentThread.CurrentUICulture = cultureForPropertiesArray;

            return properties.ToArray();
        }
    }
}
