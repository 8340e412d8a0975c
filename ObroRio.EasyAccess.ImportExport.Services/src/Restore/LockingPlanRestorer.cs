/*
 * Restores one exported locking plan from an XML element into the database. It inserts the plan
 * first and then its related records, one section at a time. Each Process method reads its section
 * with a serializer from the toolkit or factory, points foreign keys at rows saved earlier, saves,
 * and records an import-id-to-entity mapping in one shared ImportEntityCache. Later sections
 * translate exported ids through that cache, so the call order in RestoreLockingPlanFromXElement
 * is also the dependency order. Concept positions, matrices and UIU and VNT devices go through an
 * ImportProcess that is handed the same cache. Most failures are caught per record, logged,
 * appended to the report and counted in the restore statistic, so one bad record does not end the
 * restore.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.ImportExport.Common.EtlProcess;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Restore.Registers.StandardAndFocus;
using ObroRio.EasyAccess.ImportExport.Services.Restore.Registers;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using Calendar = ObroRio.EasyAccess.Data.Model.Calendars.Calendar;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore
{
    /// <summary>
    /// Class responsible for importing selected locking plan.
    /// </summary>
	public class LockingPlanRestorer
	{
		#region Private Variables

		/// <summary>
		/// Supplies most of the per-section serializers. Their ElementName and
		/// CollectionElementName values decide which child elements of the restore element each
		/// Process method visits.
		/// </summary>
		private readonly ISerializerToolkit serializerToolkit;
		private readonly IComponentsFirmware componentsFirmware;
		/// <summary>
		/// Resolves serializers whose format depends on the plan's philosophy, as media do. It is
		/// also handed to ImportProcess for the register-based operations.
		/// </summary>
		private readonly IXmlSerializerFactory serializerFactory;
		/// <summary>
		/// Every Process method opens its own import units of work, some once per section and some
		/// once per record. Entities loaded in one unit of work are not tracked by another, which
		/// is why several methods re-query the database or attach entities.
		/// </summary>
		private readonly IUnitOfWorkFactory unitOfWorkFactory;
		/// <summary>
		/// Maps an exported import id, per entity type, to the entity saved for it in this restore.
		/// Most Process methods both read from it (GetRecord to translate foreign keys) and write
		/// to it (AddRecord after a successful save), so a record missing here makes dependent
		/// records fail later.
		/// </summary>
		private readonly ImportEntityCache importCache;
		/// <summary>
		/// These four fields are assigned at the start of each RestoreLockingPlanFromXElement call
		/// and read by every Process method and by the registers, so none of the private methods
		/// can run before that call sets them.
		/// </summary>
		private IRestoreLogger restoreLogger;
		private IProgressIndicator progress;
		private IMessageBuilder report;
		private IRestoreStatistic restoreStatistic;
		/// <summary>
		/// Created anew for each restore and handed to the ImportProcess together with the
		/// registers.
		/// </summary>
		private IChangeTracker changesTracker;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LockingPlanRestorer" /> class.
		/// </summary>
		/// <param name="serializerToolkit">Serializer toolkit.</param>
		/// <param name="componentsFirmware">Component Firmware</param>
		/// <param name="serializerFactory">Serializer factory.</param>
		/// <param name="unitOfWorkFactory">Unit of work factory to access data layer.</param>
		/// <exception cref="System.ArgumentNullException">unitOfWorkFactory</exception>
		public LockingPlanRestorer(ISerializerToolkit serializerToolkit,IComponentsFirmware componentsFirmware, IXmlSerializerFactory serializerFactory,
			IUnitOfWorkFactory unitOfWorkFactory)
		{
			// Only these two dependencies are checked. A null serializer toolkit or firmware is
			// accepted here and first fails when a Process method dereferences it.
			if (serializerFactory == null) { throw new ArgumentNullException(nameof(serializerFactory)); }
			if (unitOfWorkFactory == null) { throw new ArgumentNullException(nameof(unitOfWorkFactory)); }

			this.serializerToolkit = serializerToolkit;
			this.componentsFirmware = componentsFirmware;
			this.serializerFactory = serializerFactory;
			this.unitOfWorkFactory = unitOfWorkFactory;
			// The cache is created once per restorer, so it lives as long as this instance and
			// every restore run on it uses the same one.
			this.importCache = new ImportEntityCache();
		}

		#endregion

		#region Public and Protected Methods
        /// <summary>
        /// Restore data from xml document to database.
        /// </summary>
        /// <param name="element">XML element containing data to restore.</param>
        /// <param name="attachments">Dictionary containing files downloaded from attachment.</param>
        /// <param name="mediaRefCache">The media references cache.</param>
        /// <param name="logger">Restore logger.</param>
        /// <param name="reportBuilder">Restore report builder.</param>
        /// <param name="statistic">Restore statistic</param>
        /// <param name="progressIndicator">Progress Indicator.</param>
        /// <returns>Id of restored locking plan.</returns>
		public int? RestoreLockingPlanFromXElement(XElement element
		    ,Dictionary<string, MemoryStream> attachments
		    ,Dictionary<int, int> mediaRefCache
		    ,IRestoreLogger logger
		    ,IMessageBuilder reportBuilder
		    ,IRestoreStatistic statistic
		    ,IProgressIndicator progressIndicator)
        {
            // Storing the call's logger, report, statistic and progress in fields lets every
            // private step reach them without passing them around, and CreateRegisters relies on
            // them being set before it runs.
            restoreLogger = logger;
            report = reportBuilder;
            restoreStatistic = statistic;
            progress = progressIndicator;

            // Progress always runs on a fixed scale of 100; each later ReportProgress call marks
            // the share reached after one section.
            ReportProgress(0, 100);
            // The version check runs before anything is written. An incompatible file returns null
            // with nothing inserted and IsSuccessful left untouched. A version field that is not a
            // number makes int.Parse throw out of this method.
            if (!IsFileFormatVersionCompatibile(element))
			{
				ReportProgress(100, 100);
				return null;
			}

			// changes tracker shouldn't be disposed - based on static uow in firmware 
			changesTracker = new ChangeTracker();

            // Null means the plan already exists or could not be saved. The method then returns at
            // once, so the later sections, the final progress report and the IsSuccessful
            // assignment are all skipped.
            Lockingplan importedLockingPlan = ProcessLockingPlan(element);
            if (importedLockingPlan == null) {return null;}
            int lockingplanId = importedLockingPlan.Id;

            ReportProgress(5, 100);
            // Designations, depots, statuses and calendars come first because later steps need
            // them. Media look designations and depots up in the cache, electronic components
            // remap status ids through it, and electronic components also query calendars by name
            // from the database.
            ProcessDesignations(element, importedLockingPlan.Id);
            ReportProgress(10, 100);
            ProcessMediaDepots(element);
            ReportProgress(15, 100);
            ProcessComponentStatuses(element); 
            ReportProgress(20, 100);
            ProcessFocusProCalendar(element, importedLockingPlan.Id);
            ReportProgress(25, 100);

            // Built only after the fields above are set, because CreateRegisters passes them to
            // each register. The SharedContext wraps the same importCache, so records written by
            // the register-based operations and by the Process methods share one id mapping.
            ImportProcess importer = new ImportProcess(CreateRegisters(), changesTracker, unitOfWorkFactory, serializerFactory, componentsFirmware, new SharedContext(importCache));

            // Concept positions must be saved before mechanical components, which load them from
            // the database by position text.
            ProcessConceptPositions(importer, element, importedLockingPlan);
            ReportProgress(27, 100);
            ProcessMechanicalComponents(element, importedLockingPlan.Id);
            ReportProgress(30, 100);

            // Component time profiles must exist before electronic components, which look them up
            // by name in the database.
            ProcessFocusProComponentTimeProfiles(element, importedLockingPlan);
            ReportProgress(35, 100);

			// Media need the designation and depot records cached above. The philosophy selects
			// the medium serializer.
			ProcessMedia(element, importedLockingPlan.Id, importedLockingPlan.GetPhilosophy());
			ReportProgress(40, 100);
			// Copies the new key of every cached medium into the caller's dictionary under its
			// import id, overwriting existing keys. For example, a medium cached under import id
			// 12 and saved as Id 340 gives mediaRefCache[12] = 340.
			importCache.GetSortedRecords<Medium>().ForEach2(m => mediaRefCache[m.Key] = m.Value.Id);

			// The blacklist is read after media are saved, because electronic components resolve
			// blacklisted medium codes by querying saved media.
			var blackList = ProcessBlackList(element);
			ProcessElectronicComponents(element, importedLockingPlan, blackList);
			ReportProgress(45, 100);
			// Door groups come after electronic components because they query components of this
			// plan by cylinder code.
			ProcessDoorGroups(element, importedLockingPlan.Id);
			ReportProgress(50, 100);

			// The hierarchy must be cached before entry points, floor plans and ELM devices, which
			// remap HierarchyId through it. Entry points and floor plans must in turn exist before
			// their map positions.
			ProcessHierarchyTree(element, importedLockingPlan.Id);
			ReportProgress(52, 100);
			ProcessEntryPoints(element, attachments, importedLockingPlan.Id);
			ReportProgress(56, 100);
			ProcessFloorPlan(element, attachments, importedLockingPlan.Id);
			ReportProgress(58, 100);
			ProcessEntryPointPositions(element, importedLockingPlan.Id);
			ReportProgress(60, 100);

			// Medium time profiles are cached before access profiles, which remap
			// MediumTimeProfileId through the cache. Access profiles also query door groups,
			// components and media saved earlier.
			ProcessFocusProMediumTimeProfiles(element, importedLockingPlan);
			ReportProgress(65, 100);
			ProcessAccessProfiles(element, importedLockingPlan.Id);
			ReportProgress(75, 100);
			// Devices and ELM devices are cached before ProcessJobs, which resolves Device and
			// ElmDevice ids of job transfers through the cache.
			ProcessDevices(element, importedLockingPlan.Id);
			ReportProgress(80, 100);
			ProcessElmDevices(element, importedLockingPlan.Id);
			ReportProgress(82, 100);

            // Matrices, UIU devices and VNT devices go through the ImportProcess rather than a
            // Process method. UIU and VNT records must be available before jobs, which look
            // UiuDevice and VntDevice ids up in the cache.
            ProcessMatrices(importer, element, importedLockingPlan);
            ReportProgress(85, 100);
            ProcessUiuDevices(importer, element, importedLockingPlan);
            ReportProgress(88, 100);
            ProcessVntDevices(importer, element, importedLockingPlan);
            ReportProgress(90, 100);

            // Transactions and jobs run last because jobs remap ids of nearly every entity type
            // restored above.
            ProcessTransactions(element, importedLockingPlan);
			ReportProgress(92, 100);
			ProcessJobs(element, importedLockingPlan);
			ReportProgress(95, 100);
			ReportProgress(100, 100);

			// The restore counts as successful even when single records failed.
			// ContainsNotRestoredData only downgrades the status to SuccessWithDataErrors.
			restoreStatistic.IsSuccessful = restoreStatistic.ContainsNotRestoredData ? ImportStatisticStatus.SuccessWithDataErrors : ImportStatisticStatus.Success;
            return lockingplanId;
        }

        private void ProcessVntDevices(ImportProcess importer, XElement element, Lockingplan lockingPlan)
        {
            // UIU and VNT devices are imported only for the Standard and Focus philosophies.
            // For the others they are skipped entirely.
            if (lockingPlan.GetPhilosophy() != Philosophy.Standard && lockingPlan.GetPhilosophy() != Philosophy.Focus)
            {
                return;
            }

            // A single definition limits this RunImport to the VNT device operation. The progress
            // callback is empty because overall progress is reported by the caller between steps.
            OperationDefinition[] definitions = new[]
            {
                new OperationDefinition {Type = OperationType.VntDevice}
            };

            importer.RunImport(lockingPlan, element, (done, total) => { }, definitions, false, false);
        }

        private IDictionary<OperationType, IOperationRegister> CreateRegisters()
        {
            // Registers exist for exactly the four operation types the importer calls here. Each
            // gets the logger, report and statistic of the current call, which is why the
            // dictionary is built per restore after those fields are set.
            return new Dictionary<OperationType, IOperationRegister>
                    {
                        { OperationType.ConceptPosition, new Registers.ConceptPositionRegister(restoreLogger, report, restoreStatistic)}
                        , { OperationType.Matrix, new Registers.MatrixRegister(restoreLogger, report, restoreStatistic)}
                        , { OperationType.UiuDevice, new UiuDeviceRegister(restoreLogger, report, restoreStatistic)}
                        , { OperationType.VntDevice, new VntDeviceRegister(restoreLogger, report, restoreStatistic)}
                    };
        }

        /// <summary>
        /// Runs the UIU device operation through the shared importer, under the same philosophy
        /// guard used for VNT devices.
        /// </summary>
        private void ProcessUiuDevices(ImportProcess importer, XElement element, Lockingplan lockingPlan)
        {
            if (lockingPlan.GetPhilosophy() != Philosophy.Standard && lockingPlan.GetPhilosophy() != Philosophy.Focus)
            {
                return;
            }

            OperationDefinition[] definitions = new[] {
                new OperationDefinition{ Type  = OperationType.UiuDevice}
            };

            importer.RunImport(lockingPlan, element, (done, total) => { }, definitions, false, false);
        }

        private void ProcessMatrices(ImportProcess importer, XElement element, Lockingplan lockingPlan)
        {
            // Unlike UIU and VNT devices, matrices have no philosophy guard, so this runs for
            // every plan.
            OperationDefinition[] definitions = new[] {
                new OperationDefinition{ Type  = OperationType.Matrix}
            };

            importer.RunImport(lockingPlan, element, (done, total) => { }, definitions, false, false);
        }

        private void ProcessConceptPositions(ImportProcess importer, XElement element, Lockingplan lockingPlan)
        {
            // Concept positions are imported through the importer so that
            // ProcessMechanicalComponents can find them in the database by position text.
            OperationDefinition[] definitions = new[] {
                new OperationDefinition {Type = OperationType.ConceptPosition}
            };

            importer.RunImport(lockingPlan, element, (done, total) => { }, definitions, false, false);
        }

        /// <summary>
        /// Processes the designations.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="lockingPlanId">The locking plan identifier.</param>
        private void ProcessDesignations(XElement element, int lockingPlanId)
		{
			// All designations share one unit of work, but SaveChanges runs per designation. Each
			// one therefore gets its database key at once, and a failure affects only that
			// designation.
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Designations restore started!");
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement designationElement in element.Elements(serializerToolkit.DesignationSerializer.ElementName))
				{
					Designation importedDesignation = null;
					try
					{
						// If ReadEntity throws, importedDesignation stays null and the catch has
						// nothing to detach.
						importedDesignation = serializerToolkit.DesignationSerializer.ReadEntity(designationElement);
						importedDesignation.LockingplanId = lockingPlanId;
						var importId = serializerToolkit.DesignationSerializer.GetImportId(designationElement);

						// The record is cached only after a successful save, so the cache holds
						// entities that carry database keys; ProcessMedia reads those keys for
						// DesignationId.
						unitOfWork.SetEntityState(importedDesignation, EntityState.Added);
						unitOfWork.SaveChanges();
						importCache.AddRecord(importId, importedDesignation);
						restored++;
					}
					catch (Exception ex)
					{
						if (importedDesignation != null)
						{
							// Detaching is needed because the unit of work is shared. An entity
							// left in Added state would be sent again by the next designation's
							// SaveChanges and fail it too.
							unitOfWork.SetEntityState(importedDesignation, EntityState.Detached);
						}
						notRestored++;
						// RestoreUnexpectedError is used as a format string: the table name fills
						// its {0} placeholder, and the appended "Error: {1}" adds the exception
						// message to the log entry only.
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Designation, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Designation));
					}
				}
			}

			// The counters are written whether or not any designations were present.
			SetStatisticsForEntityRestored("Designation", restored);
			SetStatisticsForEntityNotRestored("Designation", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Designation));
			restoreLogger.Info("Designations successfully restored!");
		}

		/// <summary>
		/// Processes the media.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="lockingPlanId">The locking plan identifier.</param>
		/// <param name="lockingPlanPhilosophy">The locking plan philosophy.</param>
		private void ProcessMedia(XElement element, int lockingPlanId, Philosophy lockingPlanPhilosophy)
		{
			var restored = 0;
			var notRestored = 0;
			var initMediaRestored = 0;
			var initMediaNotRestored = 0;

			restoreLogger.Info("Media restore started!");
			// The medium serializer is resolved per philosophy, so plans of different philosophies
			// can store media with different element names and formats.
			IMediumXmlSerializer mediumXmlSerializer = serializerFactory.Resolve<IMediumXmlSerializer>(lockingPlanPhilosophy);
			foreach (XElement mediumElement in element.Elements(mediumXmlSerializer.ElementName))
			{
				#region Restore medium

				Medium importedMedium = null;
				// Each medium gets its own unit of work, so a failed save cannot leave tracked
				// entities behind that would break the next medium.
				using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
				{
					try
					{
						importedMedium = mediumXmlSerializer.ReadEntity(mediumElement);
						int importId = mediumXmlSerializer.GetImportId(mediumElement);
						importedMedium.LockingplanId = lockingPlanId;

						// A designation is required. If the designation's import id is not in the
						// cache, the lookup fails and the whole medium is counted as not restored.
						int designationId = mediumXmlSerializer.GetDesignationId(mediumElement);

						importedMedium.DesignationId = importCache.GetRecord<Designation>(designationId).Id;

						int? depotId = mediumXmlSerializer.GetDepotId(mediumElement);
						int? oldDepotId = mediumXmlSerializer.GetOldDepotId(mediumElement);

						// A current depot id, when present, must resolve; a failure here also
						// drops the medium.
						if (depotId.HasValue)
						{
							importedMedium.DepotId = importCache.GetRecord<MediaDepot>(depotId.Value).Id;
						}
						if (oldDepotId.HasValue)
						{
							// The old depot is optional history. A reference that cannot be
							// resolved only clears OldDepotId and keeps the medium.
							try
							{
								importedMedium.OldDepotId = importCache.GetRecord<MediaDepot>(oldDepotId.Value).Id;
							}
							catch (Exception)
							{
								importedMedium.OldDepotId = null;
								//ignoring missing reference
							}
						}

						unitOfWork.SetEntityState(importedMedium, EntityState.Added);
						unitOfWork.SaveChanges();

						// Caching under the import id lets mediaRefCache, electronic components,
						// ELM devices and jobs find this medium's new key.
						importCache.AddRecord(importId, importedMedium);

						restored++;
					}
					catch (Exception ex)
					{
						if (importedMedium != null)
						{
							unitOfWork.SetEntityState(importedMedium, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Medium, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Medium));
					}
				}
				#endregion
			}

			SetStatisticsForEntityRestored("Medium", restored);
			SetStatisticsForEntityNotRestored("Medium", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Medium));
			restoreLogger.Info("Media successfully restored!");

			// Second phase: initialization media in the file do not insert rows. They update
			// initialization media of this plan that the medium loop above has already saved.
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				// The initialization media of this plan are loaded into this context as the
				// candidates for UpdateMedium.
				List<InitializationMedium> importedMedia = unitOfWork.Context.Media.OfType<InitializationMedium>().Where(m => m.LockingplanId == lockingPlanId).ToList();

				restoreLogger.Info("Initialization Media restore started!");
				foreach (XElement mediumElement in element.Elements(serializerToolkit.InitializationMediumSerializer.ElementName))
				{
					InitializationMedium mediumToRestore = null;
					try
					{
						// UpdateMedium chooses a candidate from importedMedia and applies the
						// element to it. A null result means nothing to update; the element then
						// counts as neither restored nor not restored.
						mediumToRestore = serializerToolkit.InitializationMediumSerializer.UpdateMedium(importedMedia, mediumElement);
						if (mediumToRestore != null)
						{
							unitOfWork.SetEntityState(mediumToRestore, EntityState.Modified);
							unitOfWork.SaveChanges();
							initMediaRestored++;
						}
					}
					catch (Exception ex)
					{
 						if (mediumToRestore != null)
						{
							// The medium stays in the loaded list and the shared context. Setting
							// Unchanged drops its pending modification, so later SaveChanges calls
							// in this unit of work do not try to write it again.
							unitOfWork.SetEntityState(mediumToRestore, EntityState.Unchanged);
						}
						initMediaNotRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.InitializationMedium, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.InitializationMedium));
						continue;
					}
				}
			}

			SetStatisticsForEntityRestored("InitializationMedium", initMediaRestored);
			SetStatisticsForEntityNotRestored("InitializationMedium", initMediaNotRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.InitializationMedium));
			restoreLogger.Info("Initialization Media successfully restored!");
		}

		private Dictionary<int, IEnumerable<int>> ProcessBlackList(XElement element)
		{
			// The blacklist is an optional single collection element that the serializer turns
			// into a map from cylinder code to the medium codes denied for it.
			XElement blackListElement = element.Element(serializerToolkit.BlackListSerializer.CollectionElementName);
			if(blackListElement != null){ return serializerToolkit.BlackListSerializer.ReadBlackList(blackListElement); }

			// Without a blacklist element an empty map is returned, so TryGetValue in
			// ProcessElectronicComponents simply finds nothing.
			return new Dictionary<int, IEnumerable<int>>();
		}

		/// <summary>
		/// Processes the electronic components.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="lockingPlan">locking plan</param>
		/// <param name="blackList">locking plan blacklist.</param>
		private void ProcessElectronicComponents(XElement element, Lockingplan lockingPlan, Dictionary<int, IEnumerable<int>> blackList)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Electronic Components restore started!");
			// Each component gets its own unit of work. The media, calendar and time profile it
			// references are therefore loaded fresh into that context.
			foreach (XElement eComponentElement in element.Elements(serializerToolkit.ElectronicComponentSerializer.ElementName))
			{
				using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
				{
					ElectronicComponent importedComponent = null;
					try
					{
						importedComponent = serializerToolkit.ElectronicComponentSerializer.ReadEntity(eComponentElement);
						importedComponent.LockingplanId = lockingPlan.Id;

						var importId = serializerToolkit.ElectronicComponentSerializer.GetImportId(eComponentElement, false);

						IEnumerable<int> blackMedia;
						// Example: an entry mapping cylinder code 1005 to medium codes 20 and 21
						// gives component 1005 every electronic medium of this plan with code 20
						// or 21 as DeniedMedia. Components without an entry keep whatever the
						// serializer set.
						if (blackList.TryGetValue(importedComponent.CylinderCode, out blackMedia))
						{
							var medias = new List<ElectronicMediumBase>();
							foreach (int blackMedium in blackMedia)
							{
								// One database query runs per blacklisted medium code. A code with
								// no saved medium adds nothing and raises no error.
								medias.AddRange(unitOfWork.Context.Media.OfType<ElectronicMediumBase>().Where(em => em.LockingplanId == lockingPlan.Id).Where(em => blackMedium == em.MediumCode).ToList());
							}
							importedComponent.DeniedMedia = medias;
						}

						string calendarName = serializerToolkit.ElectronicComponentSerializer.ReadCalendarName(eComponentElement);
						// Calendars are matched by name within this plan only. A missing name
						// yields null.
						Calendar calendar = importedComponent.Calendar = unitOfWork.Context.Calendars.FirstOrDefault(c => c.Name == calendarName && c.LockingplanId == lockingPlan.Id);

						string timeProfileName = serializerToolkit.ElectronicComponentSerializer.ReadComponentTimeProfileName(eComponentElement);
						// The component time profile is also matched by name within this plan. A
						// null result later means no time profile is attached.
						ComponentTimeProfile currentTimeProfile = unitOfWork.Context.ComponentTimeProfiles.FirstOrDefault(c => c.Name == timeProfileName && c.LockingplanId == lockingPlan.Id);

						// The firmware sets the component's functions from its type and the plan's
						// philosophy before the transaction limit is clamped and freepass is
						// resolved.
						componentsFirmware.SetElectronicComponentFunctions(importedComponent, lockingPlan.PhilosophyId);

						// The limit is clamped down, never raised. For example, a TransactionLimit
						// of 500 with a MaxTransactionLimit of 250 is stored as 250.
						if (importedComponent.TransactionLimit > importedComponent.MaxTransactionLimit)
						{
							importedComponent.TransactionLimit = importedComponent.MaxTransactionLimit;
						}

						ResolveCalendar(importedComponent, calendar);
						ResolveFreepass(importedComponent, importedComponent.FreepassModeId, currentTimeProfile);
						// The status id from the file is an import id. It is replaced by the key
						// of the status cached by ProcessComponentStatuses; an unknown status
						// drops the component.
						if (importedComponent.StatusId.HasValue)
						{
							importedComponent.StatusId = importCache.GetRecord<ComponentStatus>(importedComponent.StatusId.Value).Id;
						}

						unitOfWork.SetEntityState(importedComponent, EntityState.Added);
						unitOfWork.SaveChanges();
						// Caching the component lets entry points, entity changes and job
						// transfers translate its import id later.
						importCache.AddRecord(importId, importedComponent);
                        restored++;
                    }
					catch (Exception ex)
					{
						if (importedComponent != null)
						{
							unitOfWork.SetEntityState(importedComponent, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.ElectronicComponent, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ElectronicComponent));
					}
				}
			}

			SetStatisticsForEntityRestored("ElectronicComponent", restored);
			SetStatisticsForEntityNotRestored("ElectronicComponent", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.ElectronicComponent));
			restoreLogger.Info("Electronic Components successfully restored!");
		}

		/// <summary>
		/// Resolves the calendar.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="calendar">The calendar.</param>
		private void ResolveCalendar(ElectronicComponent component, Calendar calendar)
		{
			// The calendar is assigned only when the firmware reports calendar support for the
			// component type and a calendar with the matching name was found.
			if (componentsFirmware.CalendarEnabled(component.TypeId) && calendar != null)
			{
				component.Calendar = calendar;
			}
		}

		/// <summary>
		/// Resolves the freepass.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="freepassModeId">The freepass mode identifier.</param>
		/// <param name="timeProfile">The time profile.</param>
		private void ResolveFreepass(ElectronicComponent component, int freepassModeId, ComponentTimeProfile timeProfile)
		{
			// The caller passes the imported mode as an argument, so resetting the property to 1
			// first does not lose it. Example: with available values {1, 2}, requested mode 3 and
			// a time profile, the result is mode 1, no time profile and cleared start and end
			// dates.
			component.FreepassModeId = 1;
			// The allowed freepass modes depend on both the component type and its software
			// version.
			var availableFreepassModeValues = componentsFirmware.AvailableFreepassModeValues(component.TypeId, component.SwVersion);
			if (timeProfile != null)
			{
				// The time profile is attached only when the available values include 3 or 4;
				// otherwise it is dropped even if found.
				if (availableFreepassModeValues.Contains(3) || availableFreepassModeValues.Contains(4))
				{
					component.TimeProfile = timeProfile;
				}
			}

			// The requested mode survives only when the firmware lists it; otherwise the component
			// keeps the default 1 set above.
			if (availableFreepassModeValues.Contains(freepassModeId))
			{
				component.FreepassModeId = freepassModeId;
			}

			// When 3 or 4 is available, start and end dates are kept and the method ends here.
			if (availableFreepassModeValues.Contains(3) || availableFreepassModeValues.Contains(4))
			{
				return;
			}

			//clear freepass in component if freepass mode is unavailable except validity lists mode
			component.StartDate.IsActive = null;
			component.StartDate.Date = null;
			component.EndDate.IsActive = null;
			component.EndDate.Date = null;
		}

		private void ProcessMechanicalComponents(XElement element, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Mechanical Components restore started!");

			Tuple<string, int?>[] conceptPositions;
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				// The concept positions of this plan are read once, before the loop. The anonymous
				// projection runs in the database, and the Tuples are built in memory after
				// ToArray because LINQ to Entities does not translate Tuple.Create.
				conceptPositions = unitOfWork.Context.ConceptPositions.Where(d => d.LockingplanId == lockingPlanId).Select(s => new { s.Position, s.Id }).ToArray().Select(g => Tuple.Create<string, int?>(g.Position, g.Id)).ToArray();
			}

			foreach (XElement mechanicalComponentElement in element.Elements(serializerToolkit.MechanicalComponentSerializer.ElementName))
			{
				MechanicalComponent importedComponent = null;
				using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
				{
					try
					{
						importedComponent = serializerToolkit.MechanicalComponentSerializer.ReadEntity(mechanicalComponentElement);
						importedComponent.LockingplanId = lockingPlanId;

						var importId = serializerToolkit.MechanicalComponentSerializer.GetImportId(mechanicalComponentElement);

						// get position
						string positionString = serializerToolkit.MechanicalComponentSerializer.GetPosition(mechanicalComponentElement);
						// A missing or blank position leaves ConceptPositionId as the serializer
						// set it.
						if (!String.IsNullOrWhiteSpace(positionString))
						{
							// No matching position gives null. Two concept positions with the same
							// text make SingleOrDefault throw InvalidOperationException, so the
							// component is counted as not restored.
							importedComponent.ConceptPositionId = conceptPositions.Where(pm => positionString == pm.Item1).Select(p => p.Item2).SingleOrDefault();
						}

						// get status
						int? statusId = serializerToolkit.MechanicalComponentSerializer.ReadVStatusId(mechanicalComponentElement);
						if (statusId.HasValue)
						{
							// Mechanical components remap their status through the same
							// ComponentStatus cache as electronic components.
							importedComponent.StatusId = importCache.GetRecord<ComponentStatus>(statusId.Value).Id;
						}

						unitOfWork.SetEntityState(importedComponent, EntityState.Added);
						unitOfWork.SaveChanges();

						importCache.AddRecord(importId, importedComponent);
						restored++;
					}
					catch (Exception ex)
					{
						if (importedComponent != null)
						{
							unitOfWork.SetEntityState(importedComponent, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.MechanicalComponent, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError , TableNames.MechanicalComponent));
					}
				}
			}

			SetStatisticsForEntityRestored("MechanicalComponent", restored);
			SetStatisticsForEntityNotRestored("MechanicalComponent", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.MechanicalComponent));
			restoreLogger.Info("Mechanical Components successfully restored!");
		}

		/// <summary>
		/// Processes the entry points.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="attachments">The attachments.</param>
		/// <param name="lockingPlanId">The locking plan identifier.</param>
		private void ProcessEntryPoints(XElement element, Dictionary<string, MemoryStream> attachments, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Entry Points restore started!");
			foreach (XElement importedEntryPointElement in element.Elements(serializerToolkit.EntryPointSerializer.ElementName))
			{
				EntryPoint importedEntryPoint = null;
				using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
				{
					try
					{
						// The plan id is handed to the serializer before every ReadEntity call.
						serializerToolkit.EntryPointSerializer.SetLockingPlanId(lockingPlanId);
						importedEntryPoint = serializerToolkit.EntryPointSerializer.ReadEntity(importedEntryPointElement);
						importedEntryPoint.LockingplanId = lockingPlanId;

						var importedId = serializerToolkit.EntryPointSerializer.GetImportId(importedEntryPointElement);

						// The component ids read from the file are import ids. Each is replaced by
						// the key of the component saved earlier; an unresolved id drops the entry
						// point.
						if (importedEntryPoint.ElectronicComponentId.HasValue)
						{
							importedEntryPoint.ElectronicComponentId = importCache.GetRecord<ElectronicComponent>(importedEntryPoint.ElectronicComponentId.Value).Id;
						}

						if (importedEntryPoint.MechanicalComponentId.HasValue)
						{
							importedEntryPoint.MechanicalComponentId = importCache.GetRecord<MechanicalComponent>(importedEntryPoint.MechanicalComponentId.Value).Id;
						}

						XElement photoPath = importedEntryPointElement.Element(serializerToolkit.EntryPointSerializer.XPicturePath);
						MemoryStream photoMemoryStream;
						// The picture path element's text is the key into the attachments
						// dictionary. A missing element or missing attachment leaves the entry
						// point without a photo.
						if (photoPath != null && attachments.TryGetValue(photoPath.Value, out photoMemoryStream))
						{
							importedEntryPoint.Photo = new EntryPointPhoto();

							ImageHelper.SetFullImage(photoMemoryStream, importedEntryPoint.Photo);
						}

						if (importedEntryPoint.HierarchyId.HasValue)
						{
							// The hierarchy must already be cached by ProcessHierarchyTree. An
							// entry point without HierarchyId keeps null.
							importedEntryPoint.HierarchyId = importCache.GetRecord<Hierarchy>(importedEntryPoint.HierarchyId.Value).Id;
						}

						unitOfWork.SetEntityState(importedEntryPoint, EntityState.Added);
						unitOfWork.SaveChanges();
						importCache.AddRecord(importedId, importedEntryPoint);
						restored++;
					}
					catch (Exception ex)
					{
						if (importedEntryPoint != null)
						{
							// The linked components are detached along with the entry point, so
							// nothing from this failed record stays attached to the disposed
							// context.
							if (importedEntryPoint.MechanicalComponent != null)
							{
								unitOfWork.SetEntityState(importedEntryPoint.MechanicalComponent, EntityState.Detached);
							}
							if (importedEntryPoint.ElectronicComponent != null)
							{
								unitOfWork.SetEntityState(importedEntryPoint.ElectronicComponent, EntityState.Detached);
							}
							unitOfWork.SetEntityState(importedEntryPoint, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.EntryPoint, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.EntryPoint));
					}
				}
			}

			SetStatisticsForEntityRestored("EntryPoint", restored);
			SetStatisticsForEntityNotRestored("EntryPoint", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.EntryPoint));
			restoreLogger.Info("Entry Points successfully restored!");
		}

		/// <summary>
		/// Processes the hierarchy tree.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="lockingPlanId">The locking plan identifier.</param>
		private void ProcessHierarchyTree(XElement element, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;
			// Without a hierarchy collection the method returns before logging or setting any
			// statistics.
			XElement hierarchyTreeCollectionElement = element.Element(serializerToolkit.HierarchySerializer.CollectionElementName);
			if (hierarchyTreeCollectionElement == null)
			{
				return;
			}

			IHierarchyXmlSerializer serializer = serializerToolkit.HierarchySerializer;

			restoreLogger.Info("Hierarchy tree restore started!");

			var parentValues = new List<KeyValuePair<int,Hierarchy>>();

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				// notSaved counts every element reached, including those that fail to read. It is
				// the base for both success and failure totals below.
				var notSaved = 0;
				foreach (XElement importedHierarchyElement in hierarchyTreeCollectionElement.Elements(serializer.ElementName))
				{
					try
					{
						notSaved++;

						Hierarchy importedHierarchy = serializer.ReadEntity(importedHierarchyElement);
						importedHierarchy.LockingplanId = lockingPlanId;
						var importedId = serializerToolkit.HierarchySerializer.GetImportId(importedHierarchyElement);

						if (importedHierarchy.ParentId != null)
						{
							// The parent's import id is kept aside and ParentId is cleared. A
							// parent may appear after its child in the file, so parents are linked
							// by navigation property once every node has been read.
							parentValues.Add(new KeyValuePair<int, Hierarchy>(importedHierarchy.ParentId.Value, importedHierarchy));
							importedHierarchy.ParentId = null;
						}
						// The exported key is replaced with -1 before the record is cached, so the
						// exported value is not sent as the key of the new row.
						importedHierarchy.Id = -1;
						importCache.AddRecord(importedId, importedHierarchy);
					}
					catch (Exception ex)
					{
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.HierarchyTree, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.HierarchyTree));
					}
				}

				// Second pass: each child's Parent is set to the cached parent entity. A parent
				// that cannot be resolved is only logged and reported, and that child is saved
				// without a parent.
				foreach (KeyValuePair<int, Hierarchy> keyValuePair in parentValues)
				{
					try
					{
						keyValuePair.Value.Parent = importCache.GetRecord<Hierarchy>(keyValuePair.Key);
 					}
					catch (Exception ex)
					{
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.HierarchyTree, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.HierarchyTree));
					}
				}

				try
				{
					// All cached hierarchies are added and saved in one SaveChanges, so the
					// parent-child links between new rows are resolved within that single save.
					foreach (Hierarchy hierarchy in importCache.GetRecords<Hierarchy>())
					{
						unitOfWork.SetEntityState(hierarchy, EntityState.Added);
					}
					unitOfWork.SaveChanges();
					// Example: 5 elements with 1 read failure give notSaved 5 and notRestored 1,
					// so a successful save reports 4 restored.
					restored = notSaved - notRestored;
				}
				catch (Exception ex)
				{
					// A failed save discards every cached hierarchy. ProcessFloorPlan, entry
					// points and ELM devices then fail to resolve any hierarchy, and all notSaved
					// elements count as not restored.
					importCache.GetSortedRecords<Hierarchy>().ForEach2(hkv => importCache.DiscardRecord<Hierarchy>(hkv.Key));
					restored = 0;
					notRestored = notSaved;
					restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.HierarchyTree, ex.Message));
 					AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.HierarchyTree));
				}
			}

			SetStatisticsForEntityRestored("HierarchyTree", restored);
			SetStatisticsForEntityNotRestored("HierarchyTree", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.HierarchyTree));
			restoreLogger.Info("Hierarchy tree successfully restored!");
		}

		/// <summary>
		/// Processes the floor plan.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="attachments">The attachments.</param>
		/// <param name="lockingPlanId">The locking plan identifier.</param>
		private void ProcessFloorPlan(XElement element, Dictionary<string, MemoryStream> attachments, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			IFloorPlanXmlSerializer serializer = serializerToolkit.FloorPlanSerializer;
			// Without a floor plan collection the method returns before logging or setting any
			// statistics.
			XElement floorPlanCollection = element.Element(serializer.CollectionElementName);
			if (floorPlanCollection == null)
			{
				return;
			}

			restoreLogger.Info("Floor plan restore started!");
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement importedFloorPlanElement in floorPlanCollection.Elements(serializer.ElementName))
				{
					try
					{
						FloorPlan importedFloorPlan = serializer.ReadEntity(importedFloorPlanElement);
						importedFloorPlan.LockingplanId = lockingPlanId;

						var importedId = serializerToolkit.FloorPlanSerializer.GetImportId(importedFloorPlanElement);

						string thumbnailPath = serializer.ReadThumbnailFileName(importedFloorPlanElement);
						string mapNamePath = serializer.ReadFloorPlanImageName(importedFloorPlanElement);

						MemoryStream thumbnailStream;
						// The thumbnail and the full image are looked up in the attachments by the
						// file names the serializer reads. Either may be missing independently,
						// and a blank name is never looked up.
						if (!string.IsNullOrWhiteSpace(thumbnailPath) && attachments.TryGetValue(thumbnailPath, out thumbnailStream))
						{
							importedFloorPlan.Thumbnail = thumbnailStream.ToArray();
						}

						MemoryStream mapStream;
						if (!string.IsNullOrWhiteSpace(mapNamePath) && attachments.TryGetValue(mapNamePath, out mapStream))
						{
							importedFloorPlan.FloorPlanImage = new FloorPlanImage { Bitmap = mapStream.ToArray() };
						}

						// HierarchyId is always remapped, so a floor plan whose hierarchy was not
						// restored is counted as not restored.
						importedFloorPlan.HierarchyId = importCache.GetRecord<Hierarchy>(importedFloorPlan.HierarchyId).Id;

						unitOfWork.SetEntityState(importedFloorPlan, EntityState.Added);
						unitOfWork.SaveChanges();
						importCache.AddRecord(importedId, importedFloorPlan);
						restored++;
					}
					catch (Exception ex)
					{
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.FloorPlan, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.FloorPlan));
					}
				}
			}
			SetStatisticsForEntityRestored("FloorPlan", restored);
			SetStatisticsForEntityNotRestored("FloorPlan", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.FloorPlan));
			restoreLogger.Info("Floor plan successfully restored!");
		}

		private void ProcessEntryPointPositions(XElement element, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			IEntryPointPositionXmlSerializer serializer = serializerToolkit.EntryPointPositionSerializer;
			// Without a positions collection the method returns before logging or setting any
			// statistics.
			XElement entryPointPositionsCollection = element.Element(serializer.CollectionElementName);
			if (entryPointPositionsCollection == null)
			{
				return;
			}

			restoreLogger.Info("Entry point positions restore started!");
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement importedEpmElement in entryPointPositionsCollection.Elements(serializer.ElementName))
				{
					try
					{
						EntryPointMapPosition importedEpm = serializer.ReadEntity(importedEpmElement);
						importedEpm.LockingplanId = lockingPlanId;

						// Both references must resolve: the entry point through the cache filled
						// by ProcessEntryPoints and the floor plan through the cache filled by
						// ProcessFloorPlan. A position whose entry point or floor plan failed is
						// dropped.
						importedEpm.EntryPointId = importCache.GetRecord<EntryPoint>(importedEpm.EntryPointId).Id;
						importedEpm.FloorPlanId = importCache.GetRecord<FloorPlan>(importedEpm.FloorPlanId).Id;

						unitOfWork.SetEntityState(importedEpm, EntityState.Added);
						unitOfWork.SaveChanges();

						restored++;
					}
					catch (Exception ex)
					{
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.EntryPointPosition, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.EntryPointPosition));
					}
				}
			}
			SetStatisticsForEntityRestored("EntryPointPosition", restored);
			SetStatisticsForEntityNotRestored("EntryPointPosition", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.EntryPointPosition));
			restoreLogger.Info("Entry point positions successfully restored!");
		}

		/// <summary>
		/// Processes the access profiles.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="lockingPlanId">The locking plan identifier.</param>
		private void ProcessAccessProfiles(XElement element, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Access Profiles restore started!");

			var accessProfiles = new List<Tuple<int, AccessProfile>>();

			// Elements returns every collection element with that name, and the Elements extension
			// below yields the profile elements inside each of them.
			IEnumerable<XElement> accessProfileCollection = element.Elements(serializerToolkit.AccessProfileSerializer.CollectionElementName);
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement importedAccessProfileElement in accessProfileCollection.Elements(serializerToolkit.AccessProfileSerializer.ElementName))
				{
					try
					{
						AccessProfile importedAccessProfile = serializerToolkit.AccessProfileSerializer.ReadEntity(importedAccessProfileElement);
						var importId = serializerToolkit.AccessProfileSerializer.GetImportId(importedAccessProfileElement, false);
						importedAccessProfile.LockingplanId = lockingPlanId;

						int[] allowedDoorGroupCodes = serializerToolkit.AccessProfileSerializer.GetAllowedDoorGroups(importedAccessProfileElement);
						int[] allowedComponentsCodes = serializerToolkit.AccessProfileSerializer.GetAllowedCylinderCodes(importedAccessProfileElement);
						int[] deniedComponentsCodes = serializerToolkit.AccessProfileSerializer.GetDeniedCylinderCodes(importedAccessProfileElement);
						int[] mediaCodes = serializerToolkit.AccessProfileSerializer.GetAssignedMediaCodes(importedAccessProfileElement);

						// Codes are resolved against rows of this plan only. Contains on the local
						// arrays becomes an IN list in SQL, and codes without a matching row
						// simply add nothing.
						importedAccessProfile.AllowedDoorGroups = unitOfWork.Context.DoorGroups.Where(d => d.LockingplanId == lockingPlanId && allowedDoorGroupCodes.Contains(d.DoorGroupCode)).ToList();
						importedAccessProfile.AllowedComponents = unitOfWork.Context.ElectronicComponents.Where(c => c.LockingplanId == lockingPlanId && allowedComponentsCodes.Contains(c.CylinderCode)).ToList();
						importedAccessProfile.DeniedComponents = unitOfWork.Context.ElectronicComponents.Where(c => c.LockingplanId == lockingPlanId && deniedComponentsCodes.Contains(c.CylinderCode)).ToList();
						importedAccessProfile.AssignedMedia = unitOfWork.Context.ElectronicMedia.Where(m => m.LockingplanId == lockingPlanId && mediaCodes.Contains(m.MediumCode)).ToList();

						int? mediumTimeProfileId = serializerToolkit.AccessProfileSerializer.GetMediumTimeProfileId(importedAccessProfileElement);
						if (mediumTimeProfileId.HasValue)
						{
							// The medium time profile must have been cached by
							// ProcessFocusProMediumTimeProfiles; an unresolved id drops this
							// profile from the batch.
							importedAccessProfile.MediumTimeProfileId = importCache.GetRecord<MediumTimeProfile>(mediumTimeProfileId.Value).Id;
						}

						// Profiles are only collected here. They are inserted together below, so a
						// read failure counts one profile while a save failure counts the whole
						// batch.
						accessProfiles.Add(new Tuple<int, AccessProfile>(importId, importedAccessProfile));
					}
					catch (Exception ex)
					{
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.AccessProfile, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.AccessProfile));
					}
				}

				// The batch is inserted through a separate unit of work with BulkInsert, then
				// saved once.
				using (IImportUnitOfWork bulkUnitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
				{
					var batch = accessProfiles.Select(apt => apt.Item2).ToList();
					try
					{
						bulkUnitOfWork.BulkInsert(batch);
						bulkUnitOfWork.SaveChanges();

						// Profiles are cached only after the whole batch is saved, so a failed
						// batch leaves no AccessProfile records for ProcessJobs to find.
						foreach (var tuple in accessProfiles)
						{
							importCache.AddRecord(tuple.Item1, tuple.Item2);
						}
						// Example: 10 elements with 2 read failures give 8 restored and 2 not
						// restored. If the bulk insert fails, it is 0 restored and 10 not
						// restored.
						restored += batch.Count();
					}
					catch (Exception ex)
					{
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.AccessProfile, ex.Message));
						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.AccessProfile));
						notRestored += batch.Count();
					}
				}
			}

			SetStatisticsForEntityRestored("AccessProfile", restored);
			SetStatisticsForEntityNotRestored("AccessProfile", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.AccessProfile));
			restoreLogger.Info("Access Profiles successfully restored!");
		}

		/// <summary>
		/// Processes the Media Depots.
		/// </summary>
		/// <param name="element">The element.</param>
		private void ProcessMediaDepots(XElement element)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Media Depots restore started!");
			// Without a depot collection the method returns right after the start message, with no
			// statistics set.
			XElement depotCollection = element.Element(serializerToolkit.DepotSerializer.CollectionElementName);
			if (depotCollection == null)
			{
				return;
			}

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement importedDepotElement in depotCollection.Elements(serializerToolkit.DepotSerializer.ElementName))
				{
					MediaDepot importedDepot = null;
					try
					{
						importedDepot = serializerToolkit.DepotSerializer.ReadEntity(importedDepotElement);
						var importId = serializerToolkit.DepotSerializer.GetImportId(importedDepotElement);

						unitOfWork.SetEntityState(importedDepot, EntityState.Added);
						unitOfWork.SaveChanges();

						// Cached under the import id so ProcessMedia can resolve DepotId and
						// OldDepotId.
						importCache.AddRecord(importId, importedDepot);
						restored++;
					}
					catch (Exception ex)
					{
						if (importedDepot != null)
						{
							unitOfWork.SetEntityState(importedDepot, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.MediaDepots, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.MediaDepots));
					}
				}
			}

			SetStatisticsForEntityRestored("MediaDepots", restored);
			SetStatisticsForEntityNotRestored("MediaDepots", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.MediaDepots));
			restoreLogger.Info("Media Depots successfully restored!");
		}

		private void ProcessFocusProComponentTimeProfiles(XElement element, Lockingplan lockingPlan)
		{
			// Component profiles are restored before electronic components, which find them by
			// name in the database.
			ProcessFocusProTimeProfile(element, lockingPlan, serializerToolkit.ComponentProTimeProfileSerializer);
		}

		private void ProcessFocusProMediumTimeProfiles(XElement element, Lockingplan lockingPlan)
		{
			// Medium profiles are restored before access profiles, which remap MediumTimeProfileId
			// through the cache.
			ProcessFocusProTimeProfile(element, lockingPlan, serializerToolkit.MediumProTimeProfileSerializer);
		}

		private void ProcessFocusProTimeProfile(XElement element, Lockingplan lockingPlan, IFocusProTimeProfileXmlSerializer serializer)
		{
			XElement timeProfilesElement = element.Element(serializer.CollectionElementName);

			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Time Profiles restore started!");
			// A missing collection ends the method after the start message but before any
			// statistics are written.
			if (timeProfilesElement == null)
			{
				return;
			}

			// The serializer is told the plan's philosophy before any element is read.
			serializer.SetPhilosophy(lockingPlan.GetPhilosophy());

			// The serializer's interface decides the statistic names, messages and log text, so
			// component and medium profiles are counted under separate names.
			var isComponent = serializer is IComponentFocusProTimeProfileXmlSerializer;
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement timeProfileElement in timeProfilesElement.Elements(serializer.ElementName))
				{
					TimeProfile timeProfile = null;
					try
					{
						timeProfile = serializer.ReadEntity(timeProfileElement);
						var importId = serializer.GetImportId(timeProfileElement);

						timeProfile.LockingplanId = lockingPlan.Id;

						unitOfWork.SetEntityState(timeProfile, EntityState.Added);
						unitOfWork.SaveChanges();

						// The profile is cached under its concrete type, the type that
						// GetRecord<MediumTimeProfile> and GetRecord<ComponentTimeProfile> later
						// ask for.
						if (timeProfile is MediumTimeProfile)
						{
							importCache.AddRecord(importId, (MediumTimeProfile)timeProfile);
						}
						else if (timeProfile is ComponentTimeProfile)
						{
							importCache.AddRecord(importId, (ComponentTimeProfile)timeProfile);
						}
						else
						{
							throw new InvalidCastException();
						}
						restored++;
					}
					catch (Exception ex)
					{
						if (timeProfile != null)
						{
							unitOfWork.SetEntityState(timeProfile, EntityState.Detached);
						}
						notRestored++;
						if (serializer is IComponentFocusProTimeProfileXmlSerializer)
						{
							restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.ComponentTimeProfile, ex.Message));
 							AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ComponentTimeProfile));
						}
						else
						{
							restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.MediumTimeProfile, ex.Message));
 							AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.MediumTimeProfile));
						}
					}
				}
			}

			SetStatisticsForEntityRestored(isComponent ? "ComponentTimeProfile" : "MediumTimeProfile", restored);
			SetStatisticsForEntityNotRestored(isComponent ? "ComponentTimeProfile" : "MediumTimeProfile", notRestored);

 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, isComponent ? TableNames.ComponentTimeProfile : TableNames.MediumTimeProfile));
			restoreLogger.Info(isComponent ? "Component Time Profiles successfully restored!" : "Medium Time Profiles successfully restored!");
		}

		/// <summary>
		/// Processes the component statuses.
		/// </summary>
		/// <param name="element">The element.</param>
		private void ProcessComponentStatuses(XElement element)
		{
			// Statuses carry no locking plan id. An existing status can be reused across plans
			// instead of being inserted again.
			XElement componentStatusesElement = element.Element(serializerToolkit.ComponentStatusSerializer.CollectionElementName);

			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Component Statuses restore started!");
			// Without a status collection the method returns after the start message, with no
			// statistics set.
			if (componentStatusesElement == null)
			{
				return;
			}

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				// Existing statuses are read once, without tracking, as a lookup list. Statuses
				// inserted by this loop are not added to it, so two elements with the same name
				// both insert.
				var allStatuses = unitOfWork.Context.ComponentStatuses.AsNoTracking().ToList();

				foreach (XElement timeProfileElement in componentStatusesElement.Elements(serializerToolkit.ComponentStatusSerializer.ElementName))
				{
					ComponentStatus status = null;
					try
					{
						status = serializerToolkit.ComponentStatusSerializer.ReadEntity(timeProfileElement);
						var importId = serializerToolkit.ComponentStatusSerializer.GetImportId(timeProfileElement);
						// A match on ImportKey wins over a match on name. For example, an element
						// with import id 3 whose name equals an existing status is not inserted;
						// the cache then maps 3 to the existing row.
						var existingStatus = allStatuses.FirstOrDefault(cs => cs.ImportKey == importId) ?? allStatuses.FirstOrDefault(cs => cs.Name == status.Name);
						if (existingStatus == null)
						{
							unitOfWork.SetEntityState(status, EntityState.Added);
							unitOfWork.SaveChanges();
						}
						// Either the reused or the new status is cached, and both count as
						// restored, so components always resolve their status through this entry.
						importCache.AddRecord(importId, existingStatus ?? status);
						restored++;
					}
					catch (Exception ex)
					{
						if (status != null)
						{
							unitOfWork.SetEntityState(status, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.ComponentStatus, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ComponentStatus));
					}
				}
			}

			SetStatisticsForEntityRestored("ComponentStatus", restored);
			SetStatisticsForEntityNotRestored("ComponentStatus", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.ComponentStatus));
			restoreLogger.Info("Component Statuses successfully restored!");
		}

		/// <summary>
		/// Processes the door groups.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="lockingPlanId">The locking plan identifier.</param>
		private void ProcessDoorGroups(XElement element, int lockingPlanId)
		{
			XElement doorGroupsElement = element.Element(serializerToolkit.DoorGroupSerializer.CollectionElementName);

			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Door Groups restore started!");
			// Without a door group collection the method returns after the start message, with no
			// statistics set.
			if (doorGroupsElement == null)
			{
				return;
			}

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement doorGroupElement in doorGroupsElement.Elements(serializerToolkit.DoorGroupSerializer.ElementName))
				{
					DoorGroup doorGroup = null;
					try
					{
						doorGroup = serializerToolkit.DoorGroupSerializer.ReadEntity(doorGroupElement);
						var importId = serializerToolkit.DoorGroupSerializer.GetImportId(doorGroupElement);
						doorGroup.LockingplanId = lockingPlanId;
						int[] electronicComponentsCodes = serializerToolkit.DoorGroupSerializer.GetElectronicComponentsCodes(doorGroupElement);

						// Components are matched by cylinder code within this plan. Codes without
						// a saved component add nothing, so a group can be saved with fewer
						// components than listed.
						doorGroup.ElectronicComponents = unitOfWork.Context.ElectronicComponents.Where(comp => electronicComponentsCodes.Any(ec => ec == comp.CylinderCode) && comp.LockingplanId == lockingPlanId).ToList();

						unitOfWork.SetEntityState(doorGroup, EntityState.Added);
						unitOfWork.SaveChanges();
						// Cached so access profile and component door group changes in ProcessJobs
						// can remap door group ids.
						importCache.AddRecord(importId, doorGroup);
						restored++;
					}
					catch (Exception ex)
					{
						if (doorGroup != null)
						{
							unitOfWork.SetEntityState(doorGroup, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.DoorGroup, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.DoorGroup));
					}
				}
			}

			SetStatisticsForEntityRestored("DoorGroup", restored);
			SetStatisticsForEntityNotRestored("DoorGroup", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.DoorGroup));
			restoreLogger.Info("Door Groups successfully restored!");
		}

		/// <summary>
		/// Processes the Focus Pro calendar.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="lockingPlanId">The locking plan identifier.</param>
		private void ProcessFocusProCalendar(XElement element, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Calendar restore started!");
			XElement calendarCollection = element.Element(serializerToolkit.CalendarSerializer.CollectionElementName);
			// Without a calendar collection the method returns after the start message, with no
			// statistics set.
			if (calendarCollection == null)
			{
				return;
			}

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement calendarElement in calendarCollection.Elements(serializerToolkit.CalendarSerializer.ElementName))
				{
					Calendar calendar = null;
					try
					{
						calendar = serializerToolkit.CalendarSerializer.ReadEntity(calendarElement);
						var importId = serializerToolkit.CalendarSerializer.GetImportId(calendarElement);
						calendar.LockingplanId = lockingPlanId;

						unitOfWork.SetEntityState(calendar, EntityState.Added);
						unitOfWork.SaveChanges();

						// Cached so Calendar_Details and Component_Calendar changes can remap
						// calendar ids.
						importCache.AddRecord(importId, calendar);
						restored++;
					}
					catch (Exception ex)
					{
						if (calendar != null)
						{
							if (calendar.Details != null)
							{
								// The calendar's detail rows were added with it, so they are
								// detached too. None of them remain in the shared unit of work to
								// be saved by the next calendar.
								SetStateForEntitiesCollection(unitOfWork, calendar.Details, EntityState.Detached);
							}
							unitOfWork.SetEntityState(calendar, EntityState.Detached);
						}

						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Calendar, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Calendar));
					}
				}
			}
			SetStatisticsForEntityRestored("Calendar", restored);
			SetStatisticsForEntityNotRestored("Calendar", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Calendar));
			restoreLogger.Info("Calendar successfully restored!");
		}

		private void ProcessTransactions(XElement element, Lockingplan lockingPlan)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Transactions restore started!");
			XElement transactionCollection = element.Element(serializerToolkit.TransactionSerializer.CollectionElementName);
			// Without a transaction collection the method returns after the start message, with no
			// statistics set.
			if (transactionCollection == null)
			{
				return;
			}

			// The cutoff is computed even when retention is off, but it is used only when
			// EventsConservationTimeEnabled is true. Example: a retention of 30 days puts the
			// cutoff 30 days before now.
			DateTime conservationDate = DateTime.Now.AddDays(-lockingPlan.EventsConservationTime);

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement transactionElement in transactionCollection.Elements(serializerToolkit.TransactionSerializer.ElementName))
				{
					Transaction transaction = null;
					try
					{
						transaction = serializerToolkit.TransactionSerializer.ReadEntity(transactionElement);

						transaction.LockingplanId = lockingPlan.Id;

						// With a 30-day retention, a transaction dated 45 days ago is older than
						// the cutoff. It is skipped through continue and counts as neither
						// restored nor not restored.
						if (lockingPlan.EventsConservationTimeEnabled && conservationDate > transaction.TransactionDate)
						{
							continue;
						}

						unitOfWork.SetEntityState(transaction, EntityState.Added);
						unitOfWork.SaveChanges();

						restored++;
					}
					catch (Exception ex)
					{
						if (transaction != null)
						{
							unitOfWork.SetEntityState(transaction, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Transaction, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Transaction));
					}
				}
			}

			SetStatisticsForEntityRestored("Transaction", restored);
			SetStatisticsForEntityNotRestored("Transaction", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Transaction));
			restoreLogger.Info("Transactions successfully restored!");
		}

		private void ProcessJobs(XElement element, Lockingplan lockingPlan)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Jobs restore started!");
			XElement jobElements = element.Element(serializerToolkit.EntityChangeSerializer.CollectionElementName);
			// Without an entity change collection the method returns before transfers are read and
			// before any Job statistics are set.
			if (jobElements == null)
			{
				return;
			}

			// Holds reverted-change references as pairs of import id and change. The referenced
			// change may appear later in the file, so links are made only after every change is
			// cached.
			var relatedReverted = new List<Tuple<int, EntityChange>>();
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement change in jobElements.Elements(serializerToolkit.EntityChangeSerializer.ElementName))
				{
					try
					{
						var entityChange = serializerToolkit.EntityChangeSerializer.ReadEntity(change);

						entityChange.LockingplanId = lockingPlan.Id;

						// Owner ids are remapped first, then EntityId and any id stored in the old
						// and new values. A failed lookup in either step throws to the catch, so
						// that change is never cached.
						UpdateEntityChangeId(entityChange, serializerToolkit.EntityChangeSerializer, change);
						UpdateChangeReferences(entityChange);

						if (entityChange.RelatedRevertedChangeId != null)
						{
							relatedReverted.Add(Tuple.Create(entityChange.RelatedRevertedChangeId.Value, entityChange));
							// The import id is moved aside and cleared so that the value from the
							// file is never saved as the foreign key.
							entityChange.RelatedRevertedChangeId = null;
						}

						var importedId = serializerToolkit.EntityChangeSerializer.GetImportId(change);

						// Like hierarchies, changes are cached with key -1 so the exported key is
						// not inserted.
						entityChange.Id = -1;

						importCache.AddRecord(importedId, entityChange);
					}
					catch (Exception ex)
					{
						// Changes that fail to read or remap are logged and reported but not
						// counted in the Job statistics, which count job transfers only.
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Job, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Job));
					}
				}

				foreach (Tuple<int, EntityChange> tuple in relatedReverted)
				{
					try
					{
						// Links the change to the cached entity it reverts. If that entity cannot
						// be resolved, the link is only logged and the change is inserted without
						// it.
						EntityChange revertedChange = importCache.GetRecord<EntityChange>(tuple.Item1);
						tuple.Item2.RelatedRevertedChange = revertedChange;
					}
					catch (Exception ex)
					{
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Job, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Job));
					}
				}

				// Every cached entity change is inserted in one bulk batch and a single
				// SaveChanges.
				List<EntityChange> batch = importCache.GetSortedRecords<EntityChange>().Select(p => p.Value).ToList();
				try
				{
					unitOfWork.BulkInsert(batch);
					unitOfWork.SaveChanges();
				}
				catch (Exception ex)
				{
					// On failure the whole batch is detached and removed from the cache. Transfers
					// read below then fail to resolve those changes and are counted as not
					// restored.
					int[] keys = importCache.GetSortedRecords<EntityChange>().Select(ec => ec.Key).ToArray();

					foreach (EntityChange entityChange in batch)
					{
						unitOfWork.SetEntityState(entityChange, EntityState.Detached);
					}

					foreach (int key in keys)
					{
						importCache.DiscardRecord<EntityChange>(key);
					}

					restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Job, ex.Message));
 					AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Job));
				}

				XElement jobTransferElements = element.Element(serializerToolkit.JobTransferSerializer.CollectionElementName);
				// This early return leaves the using block, skips the transfer save loop below,
				// and leaves the Job statistics and success message unset.
				if (jobTransferElements == null)
				{
					return;
				}

				// With retention off the cutoff is DateTime.MinValue, so no finished time is
				// earlier and no transfer is dropped for its age.
				var conservationDate = lockingPlan.JobsConservationTimeEnabled ? DateTime.Now.AddDays(-lockingPlan.JobsConservationTime) : DateTime.MinValue;

				foreach (XElement jobTransferElement in jobTransferElements.Elements(serializerToolkit.JobTransferSerializer.ElementName))
				{
					try
					{
						JobTransfer jobTransfer = serializerToolkit.JobTransferSerializer.ReadEntity(jobTransferElement);

						jobTransfer.LockingplanId = lockingPlan.Id;

						// Only transfers whose status id is 3 or 4 and that have a finished time
						// are checked against the cutoff.
						if (jobTransfer.JobTransferStatusId == 4 || jobTransfer.JobTransferStatusId == 3)
						{
							if (jobTransfer.FinishedTime.HasValue)
							{
								if (jobTransfer.FinishedTime.Value < conservationDate){ notRestored++; continue;} //Transfer job and all jobs with changes excluded from restored file because of outdated FinishTime. 
							}
						}

						var importId = serializerToolkit.JobTransferSerializer.GetImportId(jobTransferElement);

						// Resolves the transfer's target and any secondary device or medium.
						// Missing or unresolved ids throw, so the transfer is logged and counted
						// as not restored.
						UpdateJobTransferEntityId(jobTransfer, jobTransferElement);

						IEnumerable<int> entityChangesIds = serializerToolkit.JobTransferSerializer.GetEntityChangesIds(jobTransferElement);
						var jobChanges = new List<EntityChange>();
						// Every listed change must be in the cache. A change that failed to read
						// or insert makes the lookup fail, so the whole transfer is dropped.
						foreach (int ecId in entityChangesIds)
						{
							jobChanges.Add(importCache.GetRecord<EntityChange>(ecId));
						}

						jobTransfer.Changes = jobChanges;

						// The transfer is also cached with placeholder key -1, and saved in the
						// loop below.
						jobTransfer.Id = -1;

						importCache.AddRecord(importId, jobTransfer);
					}
					catch (Exception ex)
					{
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Job, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Job));
						notRestored++;
					}
				}
			}

			using (IImportUnitOfWork transferUnitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				// Transfers are saved one at a time in a new unit of work. One failing transfer
				// does not stop the rest, and restored counts the transfers saved.
				foreach (KeyValuePair<int, JobTransfer> kvp in importCache.GetSortedRecords<JobTransfer>())
				{
					JobTransfer jobTransfer = kvp.Value;

					try
					{
						transferUnitOfWork.SetEntityState(jobTransfer, EntityState.Added);
						transferUnitOfWork.SaveChanges();
						restored++;
					}
					catch (Exception ex)
					{
						// The failed transfer is detached so the next SaveChanges does not retry
						// it, and it is removed from the cache.
						transferUnitOfWork.SetEntityState(jobTransfer, EntityState.Detached);

						importCache.DiscardRecord<JobTransfer>(kvp.Key);

						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Job, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Job));
						notRestored++;
					}
				}
			}

			SetStatisticsForEntityRestored("Job", restored);
			SetStatisticsForEntityNotRestored("Job", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Job));
			restoreLogger.Info("Jobs successfully restored!");
		}

		private void ProcessDevices(XElement element, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			restoreLogger.Info("Device restore started!");
			XElement devicesCollection = element.Element(serializerToolkit.DeviceSerializer.CollectionElementName);
			// Without a device collection the method returns after the start message, with no
			// statistics set.
			if (devicesCollection == null)
			{
				return;
			}

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement deviceElement in devicesCollection.Elements(serializerToolkit.DeviceSerializer.ElementName))
				{
					Device device = null;
					try
					{
						device = serializerToolkit.DeviceSerializer.ReadEntity(deviceElement);

						var importId = serializerToolkit.DeviceSerializer.GetImportId(deviceElement);

						// The serializer is expected to return exactly one plan detail per device;
						// First throws when there is none and the device is then not restored.
						// That detail is bound to the new plan.
						device.LockingPlanDetails.First().LockingplanId = lockingPlanId;

						// Devices are shared between plans by serial number. When one already
						// exists, only the new plan detail is attached to it instead of inserting
						// a second device.
						var resultDevice = unitOfWork.Context.Devices.Include(d => d.LockingPlanDetails).FirstOrDefault(cs => cs.SerialNumber == device.SerialNumber);
						if (resultDevice != null)
						{
							resultDevice.LockingPlanDetails.Add(device.LockingPlanDetails.First());
						}
						else
						{
							unitOfWork.SetEntityState(device, EntityState.Added);
						}
						unitOfWork.SaveChanges();
						restored++;
						// The cache maps the import id to whichever device row now holds this
						// plan's detail, so job transfers resolve to the existing device when one
						// was reused.
						importCache.AddRecord(importId, resultDevice ?? device);
					}
					catch (Exception ex)
					{
						if (device != null)
						{
							// The plan details are detached along with the device, because a new
							// detail could otherwise remain attached to the shared unit of work.
							device.LockingPlanDetails?.ToList().ForEach(dd => unitOfWork.SetEntityState(dd,
								EntityState.Detached));
							unitOfWork.SetEntityState(device, EntityState.Detached);
						}
						notRestored++;
						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Device, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Device));
					}
				}
			}

			SetStatisticsForEntityRestored("Device", restored);
			SetStatisticsForEntityNotRestored("Device", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Device));
			restoreLogger.Info("Device successfully restored!");
		}

		private void ProcessElmDevices(XElement element, int lockingPlanId)
		{
			var restored = 0;
			var notRestored = 0;

			IElmDeviceXmlSerializer elmDeviceXmlSerializer = serializerToolkit.ElmDeviceSerializer;

			restoreLogger.Info("ElmDevice restore started!");
			XElement elmDevicesCollection = element.Element(elmDeviceXmlSerializer.CollectionElementName);
			// Without an ELM device collection the method returns after the start message, with no
			// statistics set.
			if (elmDevicesCollection == null)
			{
				return;
			}

			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				foreach (XElement elmDeviceElement in elmDevicesCollection.Elements(elmDeviceXmlSerializer.ElementName))
				{
					ElmDevice importedRecord = null;
					try
					{
						importedRecord = elmDeviceXmlSerializer.ReadEntity(elmDeviceElement);
						importedRecord.LockingplanId = lockingPlanId;

						if (importedRecord.HierarchyId.HasValue)
						{
							importedRecord.HierarchyId = importCache.GetRecord<Hierarchy>(importedRecord.HierarchyId.Value).Id;
						}

						IEnumerable<int> deniedMedia = elmDeviceXmlSerializer.GetDeniedMediaCodes(elmDeviceElement);
						// Denied media come from the cache, not the database. Only electronic
						// media saved by ProcessMedia in this restore can be denied, and codes
						// with no such medium are ignored.
						List<ElectronicMediumBase> deniedMediumBase = importCache.GetRecords<Medium>().OfType<ElectronicMediumBase>().Where(em => deniedMedia.Contains(em.MediumCode)).ToList();

						foreach (ElectronicMediumBase emb in deniedMediumBase)
						{
							// The cached media were saved in other, disposed units of work.
							// Attaching them tells this context they are existing rows, so saving
							// the ELM device links them instead of inserting copies.
							unitOfWork.Context.Media.Attach(emb);
						}

						importedRecord.DeniedMedia = deniedMediumBase;

						unitOfWork.SetEntityState(importedRecord, EntityState.Added);
						unitOfWork.SaveChanges();

						// Unlike most steps, the import id is read after the save. A failure there
						// counts the device as not restored although its row is already saved.
						var modelId = elmDeviceXmlSerializer.GetImportId(elmDeviceElement);
						importCache.AddRecord(modelId, importedRecord);

						restored++;
					}
					catch (Exception ex)
					{
						if (importedRecord != null) { unitOfWork.SetEntityState(importedRecord, EntityState.Detached); }
						notRestored++;

						restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.ElmDevice, ex.Message));
 						AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.ElmDevice));
					}
				}
			}
			SetStatisticsForEntityRestored("ElmDevice", restored);
			SetStatisticsForEntityNotRestored("ElmDevice", notRestored);
 			AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.ElmDevice));
			restoreLogger.Info("ElmDevice successfully restored!");
		}

		/// <summary>
		/// Imports the locking plan with related records.
		/// </summary>
		/// <param name="element">XML element containing data.</param>
		/// <returns>Newly added locking plan, or null if it was not restored.</returns>
		private Lockingplan ProcessLockingPlan(XElement element)
		{
			using (IImportUnitOfWork unitOfWork = unitOfWorkFactory.CreateImportUnitOfWork())
			{
				try
				{
					// The plan is read from the root element itself, whose children are the
					// sections handled by the other Process methods.
					Lockingplan importedLockingPlan = serializerToolkit.LockingPlanSerializer.ReadEntity(element);
					AppendMessage($"{RestoreStrings.LockingplanRestoreStart} - {importedLockingPlan.LockingplanNumber}");
					restoreLogger.Info($"{RestoreStrings.LockingplanRestoreStart} - {importedLockingPlan.LockingplanNumber}");

					// A matching plan ends the restore with null. No statistics are set in that
					// case, unlike a failed save.
					if (LockingPlanExist(unitOfWork.Context.Lockingplans, importedLockingPlan))
					{
						restoreLogger.Info("Locking plan exists - ", importedLockingPlan.LockingplanNumber);
						return null;
					}

					importedLockingPlan.State = new LockingPlanState
					{
						Status = LockingPlanStatus.Restore //Restored lp is inserted in Decommissioned mode
					};

					unitOfWork.SetEntityState(importedLockingPlan, EntityState.Added);
					unitOfWork.SaveChanges();

					// The plan is counted as one restored entity, and it receives its database key
					// here. Every later section uses that key.
					SetStatisticsForEntityRestored("Lockingplan", 1);
 					AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Lockingplan));

					return importedLockingPlan;
				}
				catch (Exception ex)
				{
					SetStatisticsForEntityNotRestored("Lockingplan", 1);
 					restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Lockingplan, ex.Message));
 					AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Lockingplan));
				}
			}
			return null;
		}

		/// <summary>
		/// Locking plan existing checker.
		/// </summary>
		/// <param name="lockingplanList">The locking plan list.</param>
		/// <param name="importedLockingPlan">The imported locking plan.</param>
		/// <returns>True if a locking plan with the same number and matching philosophy group exists, otherwise false.</returns>
		private bool LockingPlanExist(IEnumerable<Lockingplan> lockingplanList, Lockingplan importedLockingPlan)
		{
			// Plans match on number and on philosophy group, where philosophy id 7 forms one group
			// and every other id the other. Example: an existing plan with philosophy 7 does not
			// block an imported plan with the same number and philosophy 2. Because the set is
			// passed as IEnumerable, Any enumerates it in memory.
			return lockingplanList.Any(lp =>
				lp.LockingplanNumber == importedLockingPlan.LockingplanNumber
				&& (lp.PhilosophyId == 7 && importedLockingPlan.PhilosophyId == 7 || lp.PhilosophyId != 7 && importedLockingPlan.PhilosophyId != 7));
		}

		/// <summary>
		/// EntityId is remapped to the new key of the table implied by the change type's block; a
		/// component's allowed media are recorded on the component's own access profile. Change
		/// types not listed keep their exported EntityId. The second switch also remaps ids stored
		/// in the old and new values.
		/// </summary>
		private void UpdateChangeReferences(EntityChange change)
		{
			// ChangeTypeId is cast to ChangeType, and the two switches below decide what to remap.
			var ch = (ChangeType)change.ChangeTypeId;

			int? originalValue;
			int? newValue;

			// The old and new values are parsed before any remapping, so both switches work on the
			// ids from the file. Non-numeric values give null.
			ReadChangeReference(change, out originalValue, out newValue);
			// Each lookup turns an import id into the new key of the entity saved in this restore.
			// A failed lookup propagates to ProcessJobs, where the change is logged and left out
			// of the cache.
			switch (ch)
			{
				case ChangeType.Medium_AutoUpdateDateActive:
				case ChangeType.Medium_CollectBatteryStatus:
				case ChangeType.Medium_CollectEvents:
				case ChangeType.Medium_CommunicationFunction:
				case ChangeType.Medium_StartDate:
				case ChangeType.Medium_StartDateActive:
				case ChangeType.Medium_EndDate:
				case ChangeType.Medium_EndDateActive:
				case ChangeType.Medium_AutoUpdateDistance:
				case ChangeType.Medium_AccessProfiles:
				case ChangeType.Medium_FullRewrite:
				case ChangeType.Medium_MediumTimeProfile:
				case ChangeType.Medium_AllowedComponents:
				case ChangeType.Medium_FullRewriteBlocking:
				case ChangeType.Medium_DisableJobNumberReset:
					change.EntityId = importCache.GetRecord<Medium>(change.EntityId).Id;
					break;
				case ChangeType.AccessProfile_MediumTimeProfile:
				case ChangeType.AccessProfile_StartDate:
				case ChangeType.AccessProfile_StartDateActive:
				case ChangeType.AccessProfile_EndDate:
				case ChangeType.AccessProfile_EndDateActive:
				case ChangeType.AccessProfile_AllowedDoorGroups:
				case ChangeType.AccessProfile_AllowedComponents:
				case ChangeType.AccessProfile_DeniedComponents:
				case ChangeType.Component_AllowedMedia:
					change.EntityId = importCache.GetRecord<AccessProfile>(change.EntityId).Id;
					break;
				case ChangeType.Component_TransactionLimit:
				case ChangeType.Component_FunctionalStatus:
				case ChangeType.Component_StartDate:
				case ChangeType.Component_StartDateActive:
				case ChangeType.Component_EndDate:
				case ChangeType.Component_EndDateActive:
				case ChangeType.Component_FreepassMode:
				case ChangeType.Component_VisualSignaling:
				case ChangeType.Component_TimeProfile:
				case ChangeType.Component_DeniedMedia:
				case ChangeType.Component_DoorGroups:
				case ChangeType.Component_SummerTime:
				case ChangeType.Component_SoundSignaling:
				case ChangeType.Component_Calendar:
				case ChangeType.Component_FullRewrite:
				case ChangeType.Component_WriteTransactionsToMedia:
				case ChangeType.Component_WriteEnabledScToMedia:
				case ChangeType.Component_OperationModeLed:
				case ChangeType.Component_FullRewriteBlocking:
				case ChangeType.Component_BatteryOffStatus:
				case ChangeType.Component_ValidationMode:
				case ChangeType.Component_SeaNet_RecordBatteryWarnings:
				case ChangeType.Component_SeaNet_TransmitWarningsCount:
				case ChangeType.Component_SeaNet_RecordTransactions:
				case ChangeType.Component_SeaNet_TransmitTransactionsCount:
				case ChangeType.Component_SeaNet_AllowAccessOnError:
				    change.EntityId = importCache.GetRecord<ElectronicComponent>(change.EntityId).Id;
					break;
				case ChangeType.DoorGroup_DoorGroupCode:
					change.EntityId = importCache.GetRecord<DoorGroup>(change.EntityId).Id;
					break;
				case ChangeType.Calendar_Details:
					change.EntityId = importCache.GetRecord<Calendar>(change.EntityId).Id;
					break;
				case ChangeType.MediumTimeProfile_TimeZones:
					change.EntityId = importCache.GetRecord<MediumTimeProfile>(change.EntityId).Id;
					break;
				case ChangeType.ComponentTimeProfile_TimeZones:
					change.EntityId = importCache.GetRecord<ComponentTimeProfile>(change.EntityId).Id;
					break;
			}

			// Second switch: old and new values holding entity ids are remapped in the same way.
			// Example: Medium_AccessProfiles with values "4" and "9", where those access profiles
			// were saved as 101 and 105, become "101" and "105". A null side stays as it was.
			switch (ch)
			{
				case ChangeType.Medium_AccessProfiles:
					{
						int? originalVal = originalValue == null ? (int?)null : importCache.GetRecord<AccessProfile>(originalValue.Value).Id;
						int? newVal = newValue == null ? (int?)null : importCache.GetRecord<AccessProfile>(newValue.Value).Id;

						SetChangeReference(change, originalVal, newVal);
					}
					break;
				case ChangeType.AccessProfile_MediumTimeProfile:
					{
						int? originalVal = originalValue == null ? (int?)null : importCache.GetRecord<MediumTimeProfile>(originalValue.Value).Id;
						int? newVal = newValue == null ? (int?)null : importCache.GetRecord<MediumTimeProfile>(newValue.Value).Id;

						SetChangeReference(change, originalVal, newVal);
					}
					break;
				case ChangeType.AccessProfile_AllowedComponents:
				case ChangeType.AccessProfile_DeniedComponents: {
					int? originalVal = originalValue == null ? (int?)null : importCache.GetRecord<ElectronicComponent>(originalValue.Value).Id;
					int? newVal = newValue == null ? (int?)null : importCache.GetRecord<ElectronicComponent>(newValue.Value).Id;

					SetChangeReference(change, originalVal, newVal);
					}
					break;
				case ChangeType.AccessProfile_AllowedDoorGroups:
				case ChangeType.Component_DoorGroups:
					{
						int? originalVal = originalValue == null ? (int?)null : importCache.GetRecord<DoorGroup>(originalValue.Value).Id;
						int? newVal = newValue == null ? (int?)null : importCache.GetRecord<DoorGroup>(newValue.Value).Id;

						SetChangeReference(change, originalVal, newVal);
					}
					break;
				case ChangeType.Component_DeniedMedia:
				case ChangeType.Component_AllowedMedia:
					{
						int? originalVal = originalValue == null ? (int?)null : importCache.GetRecord<Medium>(originalValue.Value).Id;
						int? newVal = newValue == null ? (int?)null : importCache.GetRecord<Medium>(newValue.Value).Id;

						SetChangeReference(change, originalVal, newVal);
					}
					break;
				case ChangeType.Component_Calendar:
					{
						int? originalVal = originalValue == null ? (int?)null : importCache.GetRecord<Calendar>(originalValue.Value).Id;
						int? newVal = newValue == null ? (int?)null : importCache.GetRecord<Calendar>(newValue.Value).Id;

						SetChangeReference(change, originalVal, newVal);
					}
					break;
				case ChangeType.Component_TimeProfile:
					{
						int? originalVal = originalValue == null ? (int?)null : importCache.GetRecord<ComponentTimeProfile>(originalValue.Value).Id;
						int? newVal = newValue == null ? (int?)null : importCache.GetRecord<ComponentTimeProfile>(newValue.Value).Id;

						SetChangeReference(change, originalVal, newVal);
					}
					break;

				case ChangeType.UiuDevice_Component1_CylinderCode:
				case ChangeType.UiuDevice_Component2_CylinderCode:
				case ChangeType.UiuDevice_Component3_CylinderCode:
				case ChangeType.UiuDevice_Component4_CylinderCode:
				case ChangeType.UiuDevice_Component5_CylinderCode:
				case ChangeType.UiuDevice_Component6_CylinderCode:
					{
						// Values look like pipe-separated text whose third field is an electronic
						// component id. Only that field is replaced with the new key; for example,
						// with id 12 mapped to 87, "3|1212|12" becomes "3|1212|87". A value with
						// fewer than three fields throws IndexOutOfRangeException.
						Func<string, string> findAndReplace = value =>
						{
							if (!string.IsNullOrEmpty(value))
							{
								int id;
								string[] fields = value.Split('|');
								if (int.TryParse(fields[2], out id))
								{
									fields[2] = importCache.GetRecord<ElectronicComponent>(id).Id.ToString(CultureInfo.InvariantCulture);
									return string.Join("|", fields);
								}
								return value;
							}
							return null;
						};

						change.OriginalValue = findAndReplace(change.OriginalValue);
						change.NewValue = findAndReplace(change.NewValue);
					}
					break;
			}
		}

		/// <summary>
		/// Both outputs start as null, so empty, null or non-numeric values yield null. For
		/// example, "42" gives 42 and "abc" gives null.
		/// </summary>
		private void ReadChangeReference(EntityChange change, out int? originalValue, out int? newValue)
		{
			originalValue = null;
			newValue = null;

			int parsed;
			if (int.TryParse(change.OriginalValue, out parsed))
			{
				originalValue = parsed;
			}
			if (int.TryParse(change.NewValue, out parsed))
			{
				newValue = parsed;
			}
		}

		/// <summary>
		/// A null argument leaves that value's text unchanged. Numbers are written with the
		/// invariant culture, so the text does not depend on the machine's locale.
		/// </summary>
		private void SetChangeReference(EntityChange change, int? originalValue, int? newValue)
		{
			if (originalValue != null)
			{
				change.OriginalValue = originalValue.Value.ToString(CultureInfo.InvariantCulture);
			}
			if (newValue != null)
			{
				change.NewValue = newValue.Value.ToString(CultureInfo.InvariantCulture);
			}
		}

		private void UpdateJobTransferEntityId(JobTransfer jobTransfer, XElement jobElement)
		{
			IJobTransferXmlSerializer serializer = serializerToolkit.JobTransferSerializer;

			// The job type chooses the primary target. Its id must be present and resolvable, and
			// any other job type throws, so unsupported transfers are dropped by the caller.
			switch (jobTransfer.JobTypeId)
			{
				case JobType.Medium:
					var mediumId = serializer.GetMediumId(jobElement);
					if (mediumId == null)
					{
						throw new InvalidOperationException("Medium job transfer element is invalid.");
					}
					jobTransfer.MediumId = importCache.GetRecord<Medium>(mediumId.Value).Id;
					break;
				case JobType.ElectronicComponent:
					var componentId = serializer.GetComponentId(jobElement);
					if (componentId == null)
					{
						throw new InvalidOperationException("Component job transfer element is invalid.");
					}
					jobTransfer.ElectronicComponentId = importCache.GetRecord<ElectronicComponent>(componentId.Value).Id;
					break;
				case JobType.UiuDevice:
					var uiuDeviceId = serializer.GetUiuDeviceId(jobElement);
					if (uiuDeviceId == null)
					{
						throw new InvalidOperationException("UIU job transfer element is invalid.");
					}
					jobTransfer.UiuDeviceId = importCache.GetRecord<UiuDevice>(uiuDeviceId.Value).Id;
					break;
				case JobType.VntDevice:
					var vntDeviceId = serializer.GetVntDeviceId(jobElement);
					if (vntDeviceId == null)
					{
						throw new InvalidOperationException("VNT job transfer element is invalid.");
					}
					jobTransfer.VntDeviceId = importCache.GetRecord<VntDevice>(vntDeviceId.Value).Id;
					break;
				default:
					throw new InvalidOperationException("Unsupported job transfer element.");
			}

			// Only medium and electronic component jobs resolve a secondary reference.
			if (jobTransfer.JobTypeId != JobType.Medium && jobTransfer.JobTypeId != JobType.ElectronicComponent)
			{
				return;
			}

			var mutationMedium = serializer.GetMutationMediumId(jobElement);
			var device = serializer.GetDeviceId(jobElement);
			var elmDevice = serializer.GetElmDeviceId(jobElement);
			var uiuDevice = serializer.GetUiuDeviceId(jobElement);
			var vntDevice = serializer.GetVntDeviceId(jobElement);

			// The first present reference wins, in the order device, ELM device, mutation medium,
			// UIU device, VNT device. Example: with both a device id and a UIU id present, only
			// DeviceId is set.
			if (device != null)
			{
				jobTransfer.DeviceId = importCache.GetRecord<Device>(device.Value).Id;
				return;
			}
			if (elmDevice != null)
			{
				jobTransfer.ElmDeviceId = importCache.GetRecord<ElmDevice>(elmDevice.Value).Id;
				return;
			}
			if (mutationMedium != null)
			{
				jobTransfer.MutationMediumId = importCache.GetRecord<Medium>(mutationMedium.Value).Id;
				return;
			}
			if (uiuDevice != null)
			{
				jobTransfer.UiuDeviceId = importCache.GetRecord<UiuDevice>(uiuDevice.Value).Id;
				return;
			}
			if (vntDevice != null)
			{
				jobTransfer.VntDeviceId = importCache.GetRecord<VntDevice>(vntDevice.Value).Id;
			}
		}

		private void UpdateEntityChangeId(EntityChange entityChange, IEntityChangeXmlSerializer entityChangeSerializer, XElement change)
		{
			// The owner ids are checked in the order medium, electronic component, UIU device, VNT
			// device. The first one present is remapped and the rest are ignored.
			var mediumId = entityChangeSerializer.GetMediumId(change);
			var electronicComponentId = entityChangeSerializer.GetComponentId(change);
			var uiuDeviceId = entityChangeSerializer.GetUiuDeviceId(change);
			var vntDeviceId = entityChangeSerializer.GetVntDeviceId(change);

			if (mediumId != null)
			{
				entityChange.MediumId = importCache.GetRecord<Medium>(mediumId.Value).Id;
				return;
			}

			if (electronicComponentId != null)
			{
				entityChange.ElectronicComponentId = importCache.GetRecord<ElectronicComponent>(electronicComponentId.Value).Id;
				return;
			}

			if (uiuDeviceId != null)
			{
				entityChange.UiuDeviceId = importCache.GetRecord<UiuDevice>(uiuDeviceId.Value).Id;
				// UIU and VNT changes also get EntityId set to the device's new key.
				// UpdateChangeReferences runs afterwards and has no EntityId case for these types,
				// so this value is the one saved.
				entityChange.EntityId = entityChange.UiuDeviceId.Value;
				return;
			}

			if (vntDeviceId != null)
			{
				entityChange.VntDeviceId = importCache.GetRecord<VntDevice>(vntDeviceId.Value).Id;
				entityChange.EntityId = entityChange.VntDeviceId.Value;
				return;
			}

			// A change with none of the four owner ids throws, and ProcessJobs logs it and leaves
			// it out.
			throw new InvalidOperationException("element is invalid");
		}

		/// <summary>
		/// Check file format version validity.
		/// </summary>
		/// <param name="element">XML element containing data to restore.</param>
		/// <returns>True if file version is less or equal to current.</returns>
		private bool IsFileFormatVersionCompatibile(XElement element)
		{
			XAttribute fileFormatVersionAttribute = element.Attribute("FileFormatVersion");
			// A missing attribute, a blank value or an empty split all count as compatible.
			if (fileFormatVersionAttribute != null)
			{
				string fileFormatVersion = fileFormatVersionAttribute.Value;
				if (string.IsNullOrWhiteSpace(fileFormatVersion)) { return true; }

				// Each dot-separated field must parse as an int; a field such as "a" makes
				// int.Parse throw FormatException to the caller.
				int[] fileFormatVersionValue = (fileFormatVersion.Split('.')).Select(int.Parse).ToArray();
				if (fileFormatVersionValue.Length == 0) { return true; }

				// The supported version is the literal 1.0, split into fields the same way as the
				// file's value.
				int[] eacVersionValue = "1.0".Split('.').Select(int.Parse).ToArray();

				// Fields are compared left to right. "1.1" fails on its second field (1 > 0).
				// "0.9" passes because its first field is lower and the loop stops. "1.0.1" fails
				// because it has more fields than 1.0, and "1" passes.
				for (var i = 0; i < fileFormatVersionValue.Length; i++)
				{
					if (eacVersionValue.Length > i && fileFormatVersionValue[i] > eacVersionValue[i]) { return false; }
					if (eacVersionValue.Length > i && fileFormatVersionValue[i] < eacVersionValue[i]) { break; }
					if (eacVersionValue.Length == i) { return false; }
				}
			}
			return true;
		}

		/// <summary>
		/// Sets the statistics for restored entities.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="counter">The counter.</param>
		private void SetStatisticsForEntityRestored(string entityName, int counter)
		{
			// Each entity name is set once per restore, so the statistic gets one final count per
			// section.
			restoreStatistic.SetRestoredCount(entityName, counter);
		}

		/// <summary>
		/// Sets the statistics for not restored entities.
		/// </summary>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="counter">The counter.</param>
		private void SetStatisticsForEntityNotRestored(string entityName, int counter)
		{
			restoreStatistic.SetNotRestoredCount(entityName, counter);
		}

		private void ReportProgress(int done, int total)
		{
			// A null progress indicator is allowed and simply receives no updates.
			if (progress != null)
			{
				progress.SetProgress(done, total);
			}
		}

		private void AppendMessage(string message)
		{
 			// A null report builder is allowed; messages are then dropped while log entries are
 			// still written.
 			if (report != null)
			{
 				report.AppendLine(message);
			}
		}

		private void SetStateForEntitiesCollection(IImportUnitOfWork unitOfWork, IEnumerable<object> entities, EntityState state)
		{
			// A null collection is ignored. Otherwise every entity gets the same state in the
			// given unit of work, as ProcessFocusProCalendar does for calendar details on failure.
			if (entities == null) { return; }
			foreach (object entity in entities)
			{
				unitOfWork.SetEntityState(entity, state);
			}
		}
		#endregion Public and Protected Methods
	}
}
