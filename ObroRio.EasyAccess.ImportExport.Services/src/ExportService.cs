/*
 * Exports the current locking plan into a .seadata archive, and exports people, mechanical
 * components, entry points and media to CSV files. The locking plan export protects the plan by
 * switching its stored status from Edit to Export in a transaction before writing. It switches the
 * status back from Export to Edit in a finally block, and it refuses to run when the plan is not
 * in Edit. Each CSV export checks the extension, builds an exporter for its entity kind and writes
 * under an exit block. Its text result goes into ExportResultInfo, while the locking plan export
 * reports through Message and IsSuccessful. Every public export first stores its indicator in the
 * shared progress field, which ReportProgress and DoLockingplanExport read.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Export;
using ObroRio.EasyAccess.ImportExport.Services.Notifications;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Services
{
	public class ExportService : IExportService
	{
		#region Attributes

        private readonly ILoggingManager loggingManager;
		private readonly ISerializerToolkit serializerToolkit;
		private readonly ILockingplanExportFacade lockingplanExportFacade;
		private readonly ILogger logger;
		private readonly IPersonRepository personRepository;
		private readonly IMediaRepository mediaRepository;
		private readonly IComponentsManager componentsManager;
		private readonly IEntryPointsManager entryPointManager;
	    private readonly IPreventExitService preventExitService;
		private readonly IFileSecurity fileSecurity;
	    private readonly IExportLogger exportLogger;
		private readonly IUnitOfWorkFactory unitOfWorkFactory;
	    private readonly ICurrentUserManager currentUserManager;
        private readonly IXmlSerializerFactory serializerFactory;
        /// <summary>
        /// Holds the indicator from the most recent export call; it may be null, which
        /// ReportProgress tolerates.
        /// </summary>
        private IProgressIndicator progress;
        /// <summary>
        /// Emptied at the start of each IsValidFile call and filled by XmlValidationEventHandler,
        /// so it reflects only the last validation.
        /// </summary>
        private readonly List<string> schemaValidationErrorsAndWarnings = new List<string>();

        #endregion

        #region C'tor

        public ExportService(IFileSecurity fileSecurity, IPersonRepository personRepository, IMediaRepository mediaRepository, IComponentsManager componentsManager,
            ILoggingManager loggingManager, ISerializerToolkit serializerToolkit, IXmlSerializerFactory serializerFactory, ILogger logger, ILockingplanExportFacade lockingplanExportFacade,
            IMessageBuilder messageBuilder, IExportLogger exportLogger, IUnitOfWorkFactory unitOfWorkFactory, ICurrentUserManager currentUserManager, IEntryPointsManager entryPointManager, IPreventExitService preventExitService)
        {
			// The unit-of-work factory, current-user manager, entry-point manager and
			// exit-prevention service are not checked and are stored as given.
			if (fileSecurity == null) throw new ArgumentNullException(nameof(fileSecurity));
			if (personRepository == null) throw new ArgumentNullException(nameof(personRepository));
            if (mediaRepository == null) throw new ArgumentNullException(nameof(mediaRepository));
			if (componentsManager == null) throw new ArgumentNullException(nameof(componentsManager));
            if (loggingManager == null) throw new ArgumentNullException(nameof(loggingManager));
            if (serializerToolkit == null) throw new ArgumentNullException(nameof(serializerToolkit));
            if (serializerFactory == null) throw new ArgumentNullException(nameof(serializerFactory));
            if (logger == null) throw new ArgumentNullException(nameof(logger));
            if (lockingplanExportFacade == null) throw new ArgumentNullException(nameof(lockingplanExportFacade));
            if (messageBuilder == null) throw new ArgumentNullException(nameof(messageBuilder));
            if (exportLogger == null) throw new ArgumentNullException(nameof(exportLogger));

			this.fileSecurity = fileSecurity;
			this.personRepository = personRepository;
            this.mediaRepository = mediaRepository;
			this.componentsManager = componentsManager;
            this.loggingManager = loggingManager;
            this.serializerToolkit = serializerToolkit;
            this.serializerFactory = serializerFactory;
            this.logger = logger;
            this.lockingplanExportFacade = lockingplanExportFacade;
            this.Message = messageBuilder;
            this.exportLogger = exportLogger;
			this.unitOfWorkFactory = unitOfWorkFactory;
		    this.currentUserManager = currentUserManager;
		    this.entryPointManager = entryPointManager;
		    this.preventExitService = preventExitService;
		}

		#endregion

		#region Properties

		public IMessageBuilder Message { get; private set; }

		/// <summary>
		/// Written only by ExportLockingplanToFile; the CSV exports leave it unchanged.
		/// </summary>
		public bool IsSuccessful { get; private set; }

		/// <summary>
		/// Written only by the CSV exports, which clear it first and then set it to their message
		/// text.
		/// </summary>
		public string ExportResultInfo { get; private set; }

		#endregion

		#region Public Methods

        public void ExportLockingplanToFile(string filename, IProgressIndicator progressIndicator, LockingPlanExportOperation lockingPlanExportOperation)
        {
            // Exit stays blocked across the status switch, the archive write, the status restore
            // and the final logging.
            using (this.preventExitService.StartBlocking())
            {
                var fileService = new FileService();
                // Fetched once for the archive entry name and the system log; each status change
                // fetches the current details again to get the Id.
                var lockingplan = lockingplanExportFacade.LockingplanManager.GetCurrentLockingplanDetails();
                var stats = new ExportLockingplanStatistic(lockingPlanExportOperation);

                progress = progressIndicator;
                Message.Clear();

                // set locking plan state to "locked" so no changes can be made
                if (!SetLockingPlanStatus(lockingplanExportFacade.LockingplanManager.GetCurrentLockingplanDetails().Id, LockingPlanStatus.Export, LockingPlanStatus.Edit))
                {
                    // Reached when the plan is not in Edit status or the status update failed.
                    // Returning before the try skips the finally, so no restore runs, and no
                    // statistics or system log are written.
                    Message.AppendLine(ExportStrings.ExportAbortedLockingPlanDisabled);
                    exportLogger.Info(ExportStrings.ExportAbortedLockingPlanDisabled);

                    IsSuccessful = false;
                    return;
                }

                try
                {
                    // The extension is lowered, so ".SEADATA" and ".seadata" take the same branch.
                    switch (fileService.GetExtension(filename).ToLower())
                    {
                        case @".seadata":

                            // building archive
                            var archive = new BackupArchiveBuilder();
                            // The XML entry is named after the plan number, e.g. plan number 1234
                            // gives "1234.seaxml". StartXmlFile must come before the export and
                            // FinishXmlFile after it.
                            archive.StartXmlFile(lockingplan.LockingplanNumber + @".seaxml");

                            // The exporter receives the archive as well as building the document
                            // that FinishXmlFile then completes.
                            var xmlDoc = this.DoLockingplanExport(stats, lockingPlanExportOperation, archive);
                            archive.FinishXmlFile(xmlDoc);

                            // The collected archive data is written to the target file by
                            // fileSecurity.
                            fileSecurity.SaveToSeaDataArchive(archive.DataCollection, filename);
                            break;
                        default:

                            Message.AppendLine(ExportStrings.ExportUnsupportedExtensionError);
                            exportLogger.Info(string.Format("{0}-{1}", ExportStrings.ExportUnsupportedExtensionError, filename));

                            IsSuccessful = stats.IsSuccessfulExport;
                            break;
                    }
                }
                finally
                {
                    // set locking plan state back to default
                    this.SetLockingPlanStatus(lockingplanExportFacade.LockingplanManager.GetCurrentLockingplanDetails().Id, LockingPlanStatus.Edit, LockingPlanStatus.Export);
                }

                // If the try block throws, the finally restores Edit status and the exception
                // propagates, so this statistics and logging step is skipped.
                var statisticString = stats.GetStatisticStringExport(StatisticsTable.CreateForExport());

                Message.AppendLine(statisticString);
                this.exportLogger.Info(statisticString);
                // The system log records the plan number together with a success or failure text
                // taken from the statistic.
                this.loggingManager.CreateNewSystemLog(Data.Model.Logging.LogEvent.ExportComplete, string.Format(SystemLogMessage.ExportComplete, lockingplan.LockingplanNumber,
                    stats.IsSuccessfulExport ? SystemLogMessage.ExportCompleteSuccessResult : SystemLogMessage.ExportCompleteFailedResult), true);
                // This final assignment decides IsSuccessful for every path that reaches this
                // point, including the unsupported-extension branch.
                IsSuccessful = stats.IsSuccessfulExport;
            }
        }

        /// <summary>
        /// This export and the three that follow share one pattern. Each uses a local
        /// MessageBuilder rather than Message, blocks exit only while the exporter writes, and
        /// leaves its text in ExportResultInfo. A non-.csv name writes nothing and yields only the
        /// unsupported-extension message.
        /// </summary>
        public void ExportPeople(string fileName, IProgressIndicator progressIndicator)
        {
            var fileService = new FileService();
            var message = new MessageBuilder();

            ClearResultInfo();
            progress = progressIndicator;

            if (fileService.GetExtension(fileName).ToLower() == @".csv")
            {
                // The exporter is given the shared progress field just set from the caller's
                // indicator.
                var tempExporter = new PeopleExporter(personRepository, currentUserManager, logger, loggingManager, progress);

                using (this.preventExitService.StartBlocking())
                {
                    tempExporter.DoEntityExport(message, fileName);
                }
            }
            else
            {
                message.AppendLine(ExportStrings.ExportUnsupportedExtensionError);
                logger.Info(string.Format("{0}-{1}", ExportStrings.ExportUnsupportedExtensionError, fileName));
            }

            ExportResultInfo = message.ToString();
        }

		/// <summary>
		/// The same flow as ExportPeople, with the components manager as the data source.
		/// </summary>
		public void ExportMechanicalComponents(string fileName, IProgressIndicator progressIndicator)
		{
			var fileService = new FileService();
			var message = new MessageBuilder();

            ClearResultInfo();
            progress = progressIndicator;

			if (fileService.GetExtension(fileName).ToLower() == @".csv")
			{
				var tempExporter = new MechanicalComponentExporter(componentsManager, logger, loggingManager, progress);

                using (this.preventExitService.StartBlocking())
                {
                    tempExporter.DoEntityExport(message, fileName);
                }
			}
			else
			{
				message.AppendLine(ExportStrings.ExportUnsupportedExtensionError);
				logger.Info(string.Format("{0}-{1}", ExportStrings.ExportUnsupportedExtensionError, fileName));
			}

            ExportResultInfo = message.ToString();
		}

		/// <summary>
		/// The same flow as ExportPeople, with the entry-point manager as the data source.
		/// </summary>
		public void ExportEntryPoints(string fileName, IProgressIndicator progressIndicator)
		{
			var fileService = new FileService();
			var message = new MessageBuilder();

			ClearResultInfo();
			progress = progressIndicator;

			if (fileService.GetExtension(fileName).ToLower() == @".csv")
			{
				var tempExporter = new EntryPointExporter(entryPointManager, logger, loggingManager, progress);

			    using (this.preventExitService.StartBlocking())
			    {
			        tempExporter.DoEntityExport(message, fileName);
			    }
			}
			else
			{
				message.AppendLine(ExportStrings.ExportUnsupportedExtensionError);
				logger.Info(string.Format("{0}-{1}", ExportStrings.ExportUnsupportedExtensionError, fileName));
			}

			ExportResultInfo = message.ToString();
		}

        /// <summary>
        /// The same flow as ExportPeople, with the media repository and current-user manager as
        /// sources.
        /// </summary>
        public void ExportMedia(string fileName, IProgressIndicator progressIndicator)
        {
            var fileService = new FileService();
            var message = new MessageBuilder();

            ClearResultInfo();
            progress = progressIndicator;

            if (fileService.GetExtension(fileName).ToLower() == @".csv")
            {
                var tempExporter = new MediaExporter(mediaRepository, currentUserManager, logger, loggingManager, progress);

                using (this.preventExitService.StartBlocking())
                {
                    tempExporter.DoEntityExport(message, fileName);
                }
            }
            else
            {
                message.AppendLine(ExportStrings.ExportUnsupportedExtensionError);
                logger.Info(string.Format("{0}-{1}", ExportStrings.ExportUnsupportedExtensionError, fileName));
            }

            ExportResultInfo = message.ToString();
        }

	    #endregion

        #region Private methods
        private void ClearResultInfo()
        {
            ExportResultInfo = string.Empty;
        }

	    /// <summary>
	    /// Builds the locking plan XML by resetting progress to zero and passing the exporter a
	    /// partial indicator wrapped around the shared one, rather than the shared one itself. The
	    /// exporter also receives the current user's login, the statistic and the archive. Its
	    /// result becomes the content of a new XDocument.
	    /// </summary>
	    private XDocument DoLockingplanExport(ExportLockingplanStatistic exportStatistic, LockingPlanExportOperation lockingPlanExportOperation, BackupArchiveBuilder archive)
	    {
	        XDocument myXDocument = new XDocument();

	        {
	            this.ReportProgress(0, 100);

	            // The arguments after the base indicator are passed through unchanged to
	            // PartialProgressIndicator.
	            IProgressIndicator tempIndicator = new PartialProgressIndicator(
	                this.progress,
	                5,
	                90,
	                100);

	            var lockingplanExporter = new LockingPlanExporter(serializerToolkit, lockingplanExportFacade, serializerFactory);

	            var login = currentUserManager.GetCurrentUserLogin();

	            myXDocument.Add(lockingplanExporter.ExportLockingplanToXDocument(this.Message, login, tempIndicator, exportStatistic, lockingPlanExportOperation, this.exportLogger, archive, 100, 0));
	        }
	        return myXDocument;
	    }

        private void ReportProgress(int done, int total)
        {
            if (progress == null)
            {
                return;
            }

            // Converts done/total to a percentage, e.g. done 30 and total 60 give 30 / 0.6 = 50.
            var temp = (int)(done / (total / 100d));
            this.progress.SetProgressPercent(temp);
        }
        
        /// <summary>
        /// Validates the whole stream against the schema located for the given type by reading it
        /// to the end. Schema errors and warnings are collected through XmlValidationEventHandler.
        /// The stream must be seekable, because Position is reset to 0 afterwards so the caller can
        /// read it again. Returns true only when nothing was collected.
        /// </summary>
        private bool IsValidFile(Stream xmlFileStream, Common.Schema.SchemaType type)
        {
            var schema = new Common.Schema.ExportSchemaLocator().GetSchema(type);

            this.schemaValidationErrorsAndWarnings.Clear();

            var settings = new XmlReaderSettings();
            settings.Schemas.Add(schema);
            settings.ValidationType = ValidationType.Schema;

            settings.ValidationEventHandler += this.XmlValidationEventHandler;
            XmlReader reader = XmlReader.Create(xmlFileStream, settings);

            // Parse the file
            while (reader.Read())
            {
            }

            xmlFileStream.Position = 0;

            return !this.schemaValidationErrorsAndWarnings.Any();
        }

        private void XmlValidationEventHandler(object sender, ValidationEventArgs e)
        {
            XmlSeverityType type = e.Severity;
            // Both errors and warnings count as failures for IsValidFile.
            if (type == XmlSeverityType.Error || type == XmlSeverityType.Warning)
            {
                this.schemaValidationErrorsAndWarnings.Add(e.Message);
            }
        }

		/// <summary>
		/// Compare-and-set on the stored status inside a transaction: the status changes to
		/// newStatus only if it currently equals requiredCurrentState. On a mismatch it returns
		/// false before scope.Complete, so the transaction is not committed.
		/// </summary>
		private bool SetLockingPlanStatus(int lockingPlanId, int newStatus, int requiredCurrentState)
		{
			try
			{
				using (var scope = new System.Transactions.TransactionScope())
				{
					using (var unitOfWork = unitOfWorkFactory.Create())
					{
						// Single throws when no state row, or more than one, has this Id; that
						// exception is handled by the catch below.
						var state = unitOfWork.Context.LockingPlanStates.Single(s => s.Id == lockingPlanId);
						if (state.Status != requiredCurrentState)
						{
							return false;
						}
						state.Status = newStatus;

						unitOfWork.SaveChanges();
					}

					scope.Complete();
				}

				return true;
			}
			catch (Exception e)
			{
				// Any failure, including a failed save or transaction, is reported through Message
				// and the export log and turned into false, so callers treat it like a status
				// mismatch.
				Message.AppendLine(CommonStrings.LockingPlanStatusErrorValueNotSet);
				this.exportLogger.Error(string.Format(CommonStrings.LockingPlanStatusErrorValueNotSetLog, newStatus, e));
				return false;
			}
		}
        #endregion
	}
}
