/*
 * Builds one XML element tree for a single locking plan. It loads each kind of plan data through
 * the export facade and turns it into XML with serializers, either fixed ones from the toolkit or
 * ones resolved from the factory, some of them by the plan's philosophy. The public method loads
 * the plan, creates the root element, then runs a fixed sequence of private steps that each append
 * to that root, so call order is also the order of children in the output. Each step reports to
 * the message builder, logs, records a count in the statistic and is followed by a progress
 * update; a failing step reports, logs and rethrows, which aborts the whole export. Entry point
 * photos and floor plan bitmaps are handed to the backup archive as attachments named by file
 * names the serializers produce, and per-export state lives in fields set at the start of every
 * call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Data.DataLayer.ModelExtensions;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Matrix;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Services.Export
{
    /// <summary>
    /// The collaborators are kept for the instance's lifetime, but the report, statistic, progress,
    /// logger and counter fields are overwritten by every call to ExportLockingplanToXDocument. Two
    /// exports running at the same time on one instance would therefore write into each other's
    /// report, statistic and progress.
    /// </summary>
    public class LockingPlanExporter
    {
        #region Private fields & properties

        /// <summary>
        /// Supplies the fixed serializers for entity kinds whose XML does not depend on the plan's
        /// philosophy; the same toolkit is handed to the people exporter.
        /// </summary>
        private readonly ISerializerToolkit serializerToolkit;
        /// <summary>
        /// Every step reads plan data through the managers exposed here, always filtered by the
        /// plan id except for component statuses.
        /// </summary>
        private readonly ILockingplanExportFacade lockingplanExportFacade;
        /// <summary>
        /// Resolves serializers at run time: by the plan's philosophy for media, UIU and VNT
        /// devices, and with no argument for hierarchy trees, floor plans and entry point
        /// positions.
        /// </summary>
        private readonly IXmlSerializerFactory serializerFactory;

        /// <summary>
        /// May be null; AppendMessage uses a null-conditional call, so with no builder every
        /// user-facing line is dropped while logging and statistics still happen.
        /// </summary>
        private IMessageBuilder report;
        /// <summary>
        /// Used by SetStatisticsForEntityExported without a null check, so a statistic object must
        /// always be supplied.
        /// </summary>
        private ExportLockingplanStatistic statistics;
        /// <summary>
        /// Optional; ComputeDonePercent returns at once while it is null, and the final SetProgress
        /// call is null-conditional too.
        /// </summary>
        private IProgressIndicator progress;
        /// <summary>
        /// Dereferenced without a check in every step and in every catch block, so it must not be
        /// null.
        /// </summary>
        private IExportLogger exportLoggerService;
        /// <summary>
        /// Running progress value out of 100, seeded from actualCounter and raised by
        /// ComputeDonePercent after each step.
        /// </summary>
        private int serviceCounter;
        /// <summary>
        /// The budget passed in as countOfPercentage; each ComputeDonePercent call adds 5 percent
        /// of it to serviceCounter.
        /// </summary>
        private int percentageCounter;

        #endregion

        /// <summary>
        /// Only the factory is checked here; the toolkit and facade are first dereferenced during
        /// an export, so a null one fails then instead of at construction.
        /// </summary>
        public LockingPlanExporter(ISerializerToolkit serializerToolkit, ILockingplanExportFacade lockingplanExportFacade, IXmlSerializerFactory serializerFactory)
        {
            if (serializerFactory == null)
            {
                throw new ArgumentNullException(nameof(serializerFactory));
            }

            this.serializerToolkit = serializerToolkit;
            this.lockingplanExportFacade = lockingplanExportFacade;
            this.serializerFactory = serializerFactory;
        }

        #region Public methods

        /// <summary>
        /// Exports one plan and returns its root element; with lockingplanId null the current plan
        /// is used. Attachments are added to archive as a side effect. IsSuccessfulExport is set to
        /// true only after every step has finished; on any failure the exception is rethrown and
        /// the flag keeps whatever value it had.
        /// </summary>
        public XElement ExportLockingplanToXDocument(IMessageBuilder reportMessage, string currentUserLogin,
            IProgressIndicator progressIndicator, ExportLockingplanStatistic exportStatistic, LockingPlanExportOperation lockingPlanExportOperation, IExportLogger exportLogger, BackupArchiveBuilder archive,
            int countOfPercentage, int actualCounter, int? lockingplanId = null)
        {
            try
            {
                // These assignments must come first, because AppendMessage,
                // SetStatisticsForEntityExported, ComputeDonePercent and every step read the
                // fields, not the parameters.
                this.report = reportMessage;
                this.statistics = exportStatistic;
                this.exportLoggerService = exportLogger;
                this.progress = progressIndicator;
                this.serviceCounter = actualCounter;
                this.percentageCounter = countOfPercentage;

                // A null id selects the current plan's details; any other value loads that plan
                // with its details.
                var lockingplanForExport = lockingplanId == null
                    ? this.lockingplanExportFacade.LockingplanManager.GetCurrentLockingplanDetails()
                    : this.lockingplanExportFacade.LockingplanManager.GetLockingplanWithDetails((int)lockingplanId);

                if (lockingplanForExport == null)
                {
                    this.AppendMessage(string.Format(ExportStrings.CouldNotLoadLockingplan));
                    this.exportLoggerService.Info(string.Format(ExportStrings.CouldNotLoadLockingplan));
                    // This exception is caught by the method's own catch below, so the report
                    // receives both the load message and the generic lockingplan error before the
                    // exception propagates to the caller.
                    throw new Exception("Could not load lockingplan from the database");
                }

                this.AppendMessage(string.Format(LockingplanExportString.LockingplanExportStart, lockingplanForExport.LockingplanNumber));

                // The root element for the plan. Every later step appends to it, so moving a call
                // changes the order of elements in the output as well as any dependency between
                // steps.
                var xLockingPlan = this.ProcessLockingPlan(lockingplanForExport, currentUserLogin);

                // Designations must be before Matrices
                this.ProcessDesignations(xLockingPlan, lockingplanForExport.Id);
                // Progress moves only after a step returns; a step that throws never advances the
                // bar.
                this.ComputeDonePercent();

                this.ProcessPositions(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // Matrix must be  before MediaDepots
                this.ProcessMatrices(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // The philosophy is read from the loaded plan and decides which medium serializer
                // ProcessMedia resolves.
                this.ProcessMedia(xLockingPlan, lockingplanForExport.Id, lockingplanForExport.GetPhilosophy());
                this.ComputeDonePercent();

                this.ProcessMediaDepots(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // InitializationMedium has to be after Matrices and Medium
                this.ProcessInitializationMedium(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                this.ProcessFocusProMediumTimeProfiles(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // entry points with photos
                var photos = this.ProcessEntryPoints(xLockingPlan, lockingplanForExport.Id);
                // Each key is the picture file name read back from the entry point's XML and each
                // value a stream over the full photo, so the archive entry and the XML reference
                // share one name.
                foreach (var photo in photos)
                {
                    if (photo.Value != null)
                    {
                        archive.AddAttachment(photo.Value, photo.Key);
                    }
                }

                this.ComputeDonePercent();

                this.ProcessMechanicalComponents(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // Components with denied media are gathered while being written and kept until
                // ProcessBlackLists, which writes them as a separate element further down the
                // root.
                var blackList = this.ProcessElectronicComponents(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // Must be after ElectronicComponent
                this.ProcessComponentStatuses(xLockingPlan);
                this.ComputeDonePercent();

                this.ProcessDoorGroups(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                this.ProcessFocusProComponentTimeProfiles(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // FocusProCalendar has to be after Components
                this.ProcessFocusProCalendar(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // No progress update follows this call, so the black list does not move the bar.
                this.ProcessBlackLists(xLockingPlan, blackList);

                this.ProcessAccessProfiles(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                this.ProcessDevices(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                this.ProcessElmDevices(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                this.ProcessTransactions(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                this.ProcessJobs(xLockingPlan, lockingplanForExport.Id);
                this.ComputeDonePercent();

                // PersonXml inside LockingplanXml
                if (lockingPlanExportOperation == LockingPlanExportOperation.IncludingPersonalData || lockingPlanExportOperation == LockingPlanExportOperation.IncludingPersonalDataRelatedToLP)
                {
                    // Either personal data option exports people; any other operation leaves them
                    // out. The people exporter is built for this call and receives the same
                    // report, progress, statistic, logger and archive, so its messages, counts and
                    // attachments merge into this export's, and its result becomes one child of
                    // the plan root after the jobs.
                    var personExporter = new PeopleXmlExporter(this.serializerToolkit, this.lockingplanExportFacade);
                    xLockingPlan.Add(personExporter.ExportPeopleToXDocument(this.report, this.progress, this.statistics, lockingPlanExportOperation, this.exportLoggerService, archive, lockingplanForExport.Id));
                    this.ComputeDonePercent();
                }

                // This step and the VNT step return at once unless the plan uses a Standard or
                // Focus philosophy and has Vinet enabled. Even then, the progress bar still
                // moves on after them.
                this.ProcessUiuDevicesWithComponents(xLockingPlan, lockingplanForExport);
                this.ComputeDonePercent();

                this.ProcessVntDevices(xLockingPlan, lockingplanForExport);
                this.ComputeDonePercent();

                // Hierarchy, floor plans and entry point positions take the plan object, but each
                // uses only its Id to load data.
                this.ProcessHierarchyTree(xLockingPlan, lockingplanForExport);
                this.ComputeDonePercent();

                // Floor plan thumbnails and images come back keyed by the file names their
                // serializer produced, just like the entry point photos.
                var floorplans = this.ProcessFloorPlans(xLockingPlan, lockingplanForExport);
                foreach (var floorplan in floorplans)
                {
                    if (floorplan.Value != null)
                    {
                        archive.AddAttachment(floorplan.Value, floorplan.Key);
                    }
                }

                this.ComputeDonePercent();

                this.ProcessEntryPointPositions(xLockingPlan, lockingplanForExport);
                this.ComputeDonePercent();

                // Forces the bar to 100 whatever serviceCounter reached, since the per-step
                // increments need not add up to the remaining range.
                this.progress?.SetProgress(100, 100);
                this.AppendMessage(LockingplanExportString.LockingplanExportFinished);
                // Set through the parameter, which refers to the same object as the statistics
                // field; reaching this line means every step above completed.
                exportStatistic.IsSuccessfulExport = true;
                return xLockingPlan;
            }
            catch (Exception exception)
            {
                // Any failure, including one a step has already reported, adds a lockingplan-level
                // error line and a log entry with the exception; the bare throw keeps the original
                // stack trace.
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Lockingplan));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportUnexpectedErrorLog, TableNames.Lockingplan, exception));
                throw;
            }
        }

        #endregion

        #region Private methods

        private void ProcessVntDevices(XElement element, Lockingplan lockingplan)
        {
            var philosophy = lockingplan.GetPhilosophy();
            // && binds tighter than ||, so this reads as: return when the philosophy is neither
            // Standard nor Focus, or when Vinet is off.
            if (philosophy != Philosophy.Standard && philosophy != Philosophy.Focus || !lockingplan.Vinet)
            {
                return;
            }

            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "VntDevice"));
                // At this point the philosophy is Standard or Focus, and it selects which VNT
                // serializer is used.
                var serializer = this.serializerFactory.Resolve<IVntDeviceSerializer>(lockingplan.GetPhilosophy());
                var counter = 0;
                // Materialized once; each device is written straight under the root with no
                // collection wrapper, and the count is the number of devices written.
                var vntDevices = this.lockingplanExportFacade.VntManager.GetAllVntsForLockingPlan(lockingplan.Id).ToArray();
                foreach (var device in vntDevices)
                {
                    element.Add(serializer.WriteEntity(device));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.VntDevice));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "VntDevice"));
                this.SetStatisticsForEntityExported("VntDevice", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.VntDevice));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "VntDevice", exception));
                throw;
            }
        }

        /// <summary>
        /// Uses the same gate as ProcessVntDevices: only Standard or Focus plans with Vinet enabled
        /// export UIU devices, and otherwise no message, log entry or statistic is produced.
        /// </summary>
        private void ProcessUiuDevicesWithComponents(XElement element, Lockingplan lockingplan)
        {
            var philosophy = lockingplan.GetPhilosophy();
            if (philosophy != Philosophy.Standard && philosophy != Philosophy.Focus || !lockingplan.Vinet)
            {
                return;
            }

            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "UiuDevice"));
                var serializer = this.serializerFactory.Resolve<IUiuDeviceSerializer>(lockingplan.GetPhilosophy());
                var counter = 0;
                // Materialized with ToArray because the list is walked twice, once for the devices
                // and once for their component assignments.
                var uiuDevices = this.lockingplanExportFacade.UiuManager.GetAllUiusForLockingPlan(lockingplan.Id).ToArray();
                foreach (var device in uiuDevices)
                {
                    element.Add(serializer.WriteEntity(device));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.UiuDevice));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "UiuDevice"));
                this.SetStatisticsForEntityExported("UiuDevice", counter);

                // Assignments are written in a second pass, so in the output every UIU device
                // element comes before any assignment element. A failure here happens after the
                // success line and count were already recorded, and the catch then adds an error
                // line as well.
                foreach (var device in uiuDevices)
                {
                    element.Add(serializer.WriteAssignedComponents(device));
                }
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.UiuDevice));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "UiuDevice", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes the plan's hierarchy trees inside one collection element taken from the resolved
        /// serializer.
        /// </summary>
        private void ProcessHierarchyTree(XElement element, Lockingplan lockingplan)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "HierarchyTree"));
                var counter = 0;
                var hierarchyTrees = this.lockingplanExportFacade.EntryPointManager.GetHierarchyTree(lockingplan.Id);
                // An empty result returns before any message or statistic, so no HierarchyTree
                // count is recorded at all, unlike the steps that record zero.
                if (hierarchyTrees.Count == 0)
                {
                    return;
                }

                var hierarchySerializer = this.serializerFactory.Resolve<IHierarchyXmlSerializer>();
                // The collection element is attached to the root before it is filled; the entries
                // added afterwards still appear because the root holds this same element object.
                var xHierarchyTrees = new XElement(hierarchySerializer.CollectionElementName);
                element.Add(xHierarchyTrees);
                foreach (var ht in hierarchyTrees)
                {
                    xHierarchyTrees.Add(hierarchySerializer.WriteEntity(ht));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.HierarchyTree));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "HierarchyTree"));
                this.SetStatisticsForEntityExported("HierarchyTree", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.HierarchyTree));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "HierarchyTree", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes floor plans inside one collection element and returns the bitmaps to store beside
        /// the XML, keyed by file name. With no floor plans an empty dictionary is returned and
        /// nothing is reported or counted.
        /// </summary>
        private Dictionary<string, MemoryStream> ProcessFloorPlans(XElement element, Lockingplan lockingplan)
        {
            var attachments = new Dictionary<string, MemoryStream>();

            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "FloorPlan"));
                var counter = 0;
                var floorPlans = this.lockingplanExportFacade.FloorPlanManager.GetFloorPlansForLockingPlan(lockingplan.Id);
                if (floorPlans.Count == 0)
                {
                    return attachments;
                }

                var floorPlanSerializer = this.serializerFactory.Resolve<IFloorPlanXmlSerializer>();
                var xFloorPlans = new XElement(floorPlanSerializer.CollectionElementName);
                element.Add(xFloorPlans);
                foreach (var fp in floorPlans)
                {
                    // Loads the image data onto the floor plan before it is serialized and before
                    // Thumbnail and FloorPlanImage are read for the streams below.
                    this.lockingplanExportFacade.FloorPlanManager.LoadImageForFloorPlan(fp);
                    xFloorPlans.Add(floorPlanSerializer.WriteEntity(fp));

                    // bitmap with thumbnail
                    var fileNameThumbnail = floorPlanSerializer.GetThumbnailFileName(fp);
                    // A blank name from the serializer means no thumbnail attachment.
                    // Dictionary.Add throws on a name already present, which aborts the whole
                    // export through the catch below.
                    if (!string.IsNullOrWhiteSpace(fileNameThumbnail))
                    {
                        attachments.Add(fileNameThumbnail, new MemoryStream(fp.Thumbnail));
                    }

                    // bitmap with floor plan
                    var fileNameFloorPlanImage = floorPlanSerializer.GetFloorPlanImageName(fp);
                    if (!string.IsNullOrWhiteSpace(fileNameFloorPlanImage))
                    {
                        // FloorPlanImage is dereferenced here, so it must be loaded whenever the
                        // serializer returns a non-blank image name.
                        attachments.Add(fileNameFloorPlanImage, new MemoryStream(fp.FloorPlanImage.Bitmap));
                    }

                    // The count is per floor plan, whether it produced zero, one or two
                    // attachments.
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.FloorPlan));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "FloorPlan"));
                this.SetStatisticsForEntityExported("FloorPlan", counter);
                return attachments;
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.FloorPlan));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "FloorPlan", exception));
                throw;
            }
        }

        /// <summary>
        /// Follows the hierarchy pattern: positions go into one collection element, and when the
        /// plan has none the method returns before any message or count.
        /// </summary>
        private void ProcessEntryPointPositions(XElement element, Lockingplan lockingplan)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "EntryPointPosition"));
                var counter = 0;
                var positions = this.lockingplanExportFacade.EntryPointPositionManager.GetEntryPointpositionsForLockingPlan(lockingplan.Id);
                // With no positions nothing is added to the root, so the output has no empty
                // collection element.
                if (positions.Count == 0)
                {
                    return;
                }

                var locationSerializer = this.serializerFactory.Resolve<IEntryPointPositionXmlSerializer>();
                var xLocations = new XElement(locationSerializer.CollectionElementName);
                element.Add(xLocations);
                foreach (var location in positions)
                {
                    xLocations.Add(locationSerializer.WriteEntity(location));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.EntryPointPosition));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "EntryPointPosition"));
                this.SetStatisticsForEntityExported("EntryPointPosition", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.EntryPointPosition));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "EntryPointPosition", exception));
                throw;
            }
        }

        /// <summary>
        /// Serialises the locking plan itself into the root element. The current user is set on the
        /// serializer first, so it is available when the entity is written. Like the other steps,
        /// a failure here is reported, logged and rethrown.
        /// </summary>
        private XElement ProcessLockingPlan(Lockingplan lockingplan, string currentUserLogin)
        {
            try
            {
                // Logs the same start text that the main method has already appended to the
                // report.
                this.exportLoggerService.Info(string.Format(LockingplanExportString.LockingplanExportStart, lockingplan.LockingplanNumber));
                this.serializerToolkit.LockingPlanSerializer.SetCurrentUser(currentUserLogin);
                var xLockingPlan = this.serializerToolkit.LockingPlanSerializer.WriteEntity(lockingplan);

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Lockingplan));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Lockingplan"));
                // The plan itself always counts as exactly one exported entity.
                this.SetStatisticsForEntityExported("Lockingplan", 1);
                return xLockingPlan;
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Lockingplan));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Lockingplan", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes each concept position straight under the root without a collection element; the
        /// statistic is recorded even when the count is zero.
        /// </summary>
        private void ProcessPositions(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "ConceptPosition"));
                var counter = 0;
                foreach (var position in this.lockingplanExportFacade.ComponentsManager.GetConceptPositionsInCurrentLockingPlan(lockingplanId))
                {
                    element.Add(this.serializerToolkit.PositionSerializer.WriteEntity(position));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.ConceptPosition));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "ConceptPosition"));
                this.SetStatisticsForEntityExported("ConceptPosition", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.ConceptPosition));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "ConceptPosition", exception));
                throw;
            }
        }

        /// <summary>
        /// Matrices come from the media manager and are written one element per matrix directly
        /// under the root, with a zero count recorded when there are none.
        /// </summary>
        private void ProcessMatrices(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "Matrix"));
                var counter = 0;
                foreach (var matrix in this.lockingplanExportFacade.MediaManager.GetMatricesForLockingPlan(lockingplanId))
                {
                    element.Add(this.serializerToolkit.MatrixSerializer.WriteEntity(matrix));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Matrix));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Matrix"));
                this.SetStatisticsForEntityExported("Matrix", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Matrix));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Matrix", exception));
                throw;
            }
        }

        /// <summary>
        /// Designations are written one element each directly under the root; the count covers
        /// every designation the media manager returns for the plan.
        /// </summary>
        private void ProcessDesignations(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "Designation"));
                var counter = 0;
                foreach (var designation in this.lockingplanExportFacade.MediaManager.GetDesignationsForLockingPlan(lockingplanId))
                {
                    element.Add(this.serializerToolkit.DesignationSerializer.WriteEntity(designation));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Designation));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Designation"));
                this.SetStatisticsForEntityExported("Designation", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Designation));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Designation", exception));
                throw;
            }
        }

        /// <summary>
        /// Loads every initialization medium with full details and writes each straight under the
        /// root.
        /// </summary>
        private void ProcessInitializationMedium(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "InitializationMedium"));
                var counter = 0;
                foreach (var initializationMedium in this.lockingplanExportFacade.MediaManager.GetAllInitializationMediaFullDetailsForLockingPlan(lockingplanId))
                {
                    element.Add(this.serializerToolkit.InitializationMediumSerializer.WriteEntity(initializationMedium));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.InitializationMedium));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "InitializationMedium"));
                this.SetStatisticsForEntityExported("InitializationMedium", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.InitializationMedium));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "InitializationMedium", exception));
                throw;
            }
        }

        /// <summary>
        /// Depots are wrapped in one collection element, filled before it is attached to the root.
        /// </summary>
        private void ProcessMediaDepots(XElement element, int lockingPlanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "MediaDepots"));
                var counter = 0;
                var mediaDepots = this.lockingplanExportFacade.MediaManager.GetAllMediaDepotForLockingPlan(lockingPlanId).ToArray();
                // With no depots no element is added, but the success line and a zero count are
                // still recorded.
                if (mediaDepots.Any())
                {
                    var xDepots = new XElement(this.serializerToolkit.DepotSerializer.CollectionElementName);
                    foreach (var depot in mediaDepots)
                    {
                        xDepots.Add(this.serializerToolkit.DepotSerializer.WriteEntity(depot));
                        counter++;
                    }

                    element.Add(xDepots);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.MediaDepots));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "MediaDepots"));
                this.SetStatisticsForEntityExported("MediaDepots", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.MediaDepots));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "MediaDepots", exception));
                throw;
            }
        }

        /// <summary>
        /// The philosophy argument chooses the medium serializer, so media of plans with different
        /// philosophies are written with different serializers.
        /// </summary>
        private void ProcessMedia(XElement element, int lockingplanId, Philosophy lockingPlanPhilosophy)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "Medium"));
                var serializer = this.serializerFactory.Resolve<IMediumXmlSerializer>(lockingPlanPhilosophy);
                var counter = 0;
                // GetAllMedia is called with true for all six of its flags; each medium is written
                // directly under the root.
                foreach (var medium in this.lockingplanExportFacade.MediaManager.GetAllMedia(lockingplanId, true, true, true, true, true, true))
                {
                    element.Add(serializer.WriteEntity(medium));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Medium));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Medium"));
                this.SetStatisticsForEntityExported("Medium", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Medium));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Medium", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes component statuses inside one collection element, added only when at least one
        /// status exists.
        /// </summary>
        private void ProcessComponentStatuses(XElement element)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "ComponentStatus"));
                var counter = 0;
                // Fetched without a plan id, so the export contains every status the manager
                // returns, not a per-plan subset.
                var componentStatuses = this.lockingplanExportFacade.ComponentsManager.ComponentStatusGetAll().ToList();
                if (componentStatuses.Any())
                {
                    var xComponentStatus = new XElement(this.serializerToolkit.ComponentStatusSerializer.CollectionElementName);
                    foreach (var cs in componentStatuses)
                    {
                        xComponentStatus.Add(this.serializerToolkit.ComponentStatusSerializer.WriteEntity(cs));
                        counter++;
                    }

                    element.Add(xComponentStatus);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.ComponentFuntionalStatus));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "ComponentStatus"));
                this.SetStatisticsForEntityExported("ComponentStatus", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.ComponentFuntionalStatus));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "ComponentStatus", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes the plan's calendars with details inside one collection element when any exist;
        /// the same manager call also fills missing calendar references in
        /// ProcessElectronicComponents.
        /// </summary>
        private void ProcessFocusProCalendar(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "Calendar"));
                var counter = 0;
                // Materialized once so Any and the loop do not enumerate the source twice.
                var calendars = this.lockingplanExportFacade.CalendarManager.GetAllCalendarWithDetailsForLockingPlan(lockingplanId).ToArray();
                if (calendars.Any())
                {
                    var xCalendars = new XElement(this.serializerToolkit.CalendarSerializer.CollectionElementName);
                    foreach (var calendar in calendars)
                    {
                        xCalendars.Add(this.serializerToolkit.CalendarSerializer.WriteEntity(calendar));
                        counter++;
                    }

                    element.Add(xCalendars);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Calendar));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Calendar"));
                this.SetStatisticsForEntityExported("Calendar", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Calendar));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Calendar", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes the denied media gathered by ProcessElectronicComponents as one element. It logs
        /// nothing, records no statistic and has no catch of its own, so a failure here is reported
        /// only by the outer lockingplan error.
        /// </summary>
        private void ProcessBlackLists(XElement element, Dictionary<ElectronicComponent, IEnumerable<ElectronicMediumBase>> blackList)
        {
            // An empty dictionary, meaning no component has denied media, adds no element.
            if (blackList.Count > 0)
            {
                var xBlackList = this.serializerToolkit.BlackListSerializer.WriteBlackList(blackList);
                element.Add(xBlackList);
            }
        }

        /// <summary>
        /// Writes the plan's transactions with full details inside one collection element.
        /// </summary>
        private void ProcessTransactions(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "Transaction"));
                var counter = 0;
                var transactions = this.lockingplanExportFacade.TransactionManager.GetAllTransactionsFullDetailsForLockingPlan(lockingplanId).ToArray();
                // Unlike most steps, the success line, log entry and statistic are recorded only
                // when at least one transaction exists; with none, nothing is written or reported.
                if (transactions.Any())
                {
                    var xTransactions = new XElement(this.serializerToolkit.TransactionSerializer.CollectionElementName);
                    foreach (var transaction in transactions)
                    {
                        xTransactions.Add(this.serializerToolkit.TransactionSerializer.WriteEntity(transaction));
                        counter++;
                    }

                    element.Add(xTransactions);

                    this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Transaction));
                    this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Transaction"));
                    this.SetStatisticsForEntityExported("Transaction", counter);
                }
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Transaction));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Transaction", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes devices with their details for this plan inside one collection element; as with
        /// transactions, nothing is reported when no device is loaded.
        /// </summary>
        private void ProcessDevices(XElement element, int lockingPlanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "Device"));
                var counter = 0;
                var devices = this.lockingplanExportFacade.DeviceManager.GetAllDevicesWithDetailsForLockingPlan(lockingPlanId).ToList();
                if (devices.Any())
                {
                    var xDevices = new XElement(this.serializerToolkit.DeviceSerializer.CollectionElementName);
                    foreach (var device in devices)
                    {
                        // A device's LockingPlanDetails can hold entries for several plans, so
                        // only the entry whose LockingplanId matches is nested in its own
                        // collection element. A device with no such entry is left out of the XML.
                        var deviceDetails = device.LockingPlanDetails.FirstOrDefault(dd => dd.LockingplanId == lockingPlanId);
                        if (deviceDetails != null)
                        {
                            var xDevice = this.serializerToolkit.DeviceSerializer.WriteEntity(device);
                            var xDeviceDetails =
                                new XElement(this.serializerToolkit.DeviceDetailSerializer.CollectionElementName);
                            xDeviceDetails.Add(this.serializerToolkit.DeviceDetailSerializer.WriteEntity(deviceDetails));

                            xDevice.Add(xDeviceDetails);

                            xDevices.Add(xDevice);
                        }

                        counter++;
                    }

                    element.Add(xDevices);

                    this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Device));
                    this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Device"));
                    this.SetStatisticsForEntityExported("Device", counter);
                }
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Device));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Device", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes ELM devices with details inside one collection element; when the list is empty
        /// nothing is written or reported.
        /// </summary>
        private void ProcessElmDevices(XElement element, int lockingPlanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "ElmDevice"));
                var counter = 0;
                // CastToList gives the loaded entries as a list of ElmDevice, the type the ELM
                // serializer writes.
                var elmDevices = this.lockingplanExportFacade.ElmManager.GetElmsWithDetailsForLockingPlan(lockingPlanId).CastToList<ElmDevice>();
                if (elmDevices.Any())
                {
                    var xElmDevices = new XElement(this.serializerToolkit.ElmDeviceSerializer.CollectionElementName);
                    foreach (var device in elmDevices)
                    {
                        var xDevice = this.serializerToolkit.ElmDeviceSerializer.WriteEntity(device);
                        xElmDevices.Add(xDevice);
                        counter++;
                    }

                    element.Add(xElmDevices);

                    this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.ElmDevice));
                    this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "ElmDevice"));
                    this.SetStatisticsForEntityExported("ElmDevice", counter);
                }
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.ElmDevice));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "ElmDevice", exception));
                throw;
            }
        }

        /// <summary>
        /// Exports two collections, entity changes and job transfers, each wrapped in its own
        /// collection element and added only when it has at least one entry.
        /// </summary>
        private void ProcessJobs(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "Job"));
                var entityChanges = this.lockingplanExportFacade.JobManager.GetEntityChangesForExport(lockingplanId);
                if (entityChanges.Any())
                {
                    var xEntityChanges = new XElement(this.serializerToolkit.EntityChangeSerializer.CollectionElementName);
                    foreach (var entityChange in entityChanges)
                    {
                        xEntityChanges.Add(this.serializerToolkit.EntityChangeSerializer.WriteEntity(entityChange));
                    }

                    element.Add(xEntityChanges);
                }

                // The counter is declared only here, so the Job statistic counts job transfers
                // alone; the entity changes above are written but not counted.
                var counter = 0;
                var jobTransfers = this.lockingplanExportFacade.JobManager.GetJobTransfersForExport(lockingplanId);
                if (jobTransfers.Any())
                {
                    var xJobTransfers = new XElement(this.serializerToolkit.JobTransferSerializer.CollectionElementName);
                    foreach (var jt in jobTransfers)
                    {
                        xJobTransfers.Add(this.serializerToolkit.JobTransferSerializer.WriteEntity(jt));
                        counter++;
                    }

                    element.Add(xJobTransfers);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Job));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "Job"));
                this.SetStatisticsForEntityExported("Job", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Job));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "Job", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes every mechanical component of the plan directly under the root with no collection
        /// wrapper.
        /// </summary>
        private void ProcessMechanicalComponents(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "MechanicalComponent"));
                var counter = 0;
                foreach (var component in this.lockingplanExportFacade.ComponentsManager.GetAllMechanicalComponentsForLockingPlan(lockingplanId))
                {
                    element.Add(this.serializerToolkit.MechanicalComponentSerializer.WriteEntity(component));
                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.MechanicalComponent));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "MechanicalComponent"));
                this.SetStatisticsForEntityExported("MechanicalComponent", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.MechanicalComponent));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "MechanicalComponent", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes every electronic component straight under the root and returns those with denied
        /// media for the later black list step; the dictionary is empty when none has any.
        /// </summary>
        private Dictionary<ElectronicComponent, IEnumerable<ElectronicMediumBase>> ProcessElectronicComponents(XElement element, int lockingplanId)
        {
            var blackList = new Dictionary<ElectronicComponent, IEnumerable<ElectronicMediumBase>>();
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "ElectronicComponent"));
                var counter = 0;
                foreach (var electronicComponent in this.lockingplanExportFacade.ComponentsManager.GetAllElectronicComponentsWithDeniedMedia(lockingplanId))
                {
                    // When a component refers to a time profile that was not loaded with it, the
                    // plan's component time profiles are fetched and the one with a matching Id is
                    // attached before serialization. For example, ComponentTimeProfileId 7 with a
                    // null TimeProfile gets the profile whose Id is 7; with no match it stays
                    // null.
                    if (electronicComponent.ComponentTimeProfileId.HasValue && electronicComponent.TimeProfile == null)
                    {
                        electronicComponent.TimeProfile = this.lockingplanExportFacade.ComponentsManager.GetComponentTimeProfilesForLockingPlan(lockingplanId, false).FirstOrDefault(tp => tp.Id == electronicComponent.ComponentTimeProfileId);
                    }

                    // Calendars are filled the same way: a set CalendarId with no loaded Calendar
                    // is looked up among the plan's calendars, and the reference stays null when
                    // none matches.
                    if (electronicComponent.CalendarId.HasValue && electronicComponent.Calendar == null)
                    {
                        electronicComponent.Calendar = this.lockingplanExportFacade.CalendarManager.GetAllCalendarWithDetailsForLockingPlan(lockingplanId).FirstOrDefault(cal => cal.Id == electronicComponent.CalendarId);
                    }

                    element.Add(this.serializerToolkit.ElectronicComponentSerializer.WriteEntity(electronicComponent));

                    // Only components with at least one denied medium enter the black list, so
                    // ProcessBlackLists writes nothing for a plan with no denied media.
                    if (electronicComponent.DeniedMedia.Count > 0)
                    {
                        blackList.Add(electronicComponent, electronicComponent.DeniedMedia);
                    }

                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.ElectronicComponent));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "ElectronicComponent"));
                this.SetStatisticsForEntityExported("ElectronicComponent", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.ElectronicComponent));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "ElectronicComponent", exception));
                throw;
            }

            return blackList;
        }

        /// <summary>
        /// Writes door groups with their electronic components inside one collection element when
        /// any exist; a zero count is still recorded.
        /// </summary>
        private void ProcessDoorGroups(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "DoorGroup"));
                var counter = 0;
                // Loads the door groups with false as the second argument and materializes them
                // once for Any and the loop.
                var doorGroups = this.lockingplanExportFacade.ComponentsManager.GetDoorGroupsWithElectronicComponentForLockingPlan(lockingplanId, false).ToArray();
                if (doorGroups.Any())
                {
                    var xDoorGroups = new XElement(this.serializerToolkit.DoorGroupSerializer.CollectionElementName);
                    foreach (var doorGroup in doorGroups)
                    {
                        xDoorGroups.Add(this.serializerToolkit.DoorGroupSerializer.WriteEntity(doorGroup));
                        counter++;
                    }

                    element.Add(xDoorGroups);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.DoorGroup));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "DoorGroup"));
                this.SetStatisticsForEntityExported("DoorGroup", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.DoorGroup));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "DoorGroup", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes each entry point straight under the root and collects its full photo as an
        /// attachment named by the picture path written into its XML.
        /// </summary>
        private Dictionary<string, MemoryStream> ProcessEntryPoints(XElement element, int lockingplanId)
        {
            var attachments = new Dictionary<string, MemoryStream>();
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "EntryPoint"));
                var counter = 0;
                foreach (var entryPoint in this.lockingplanExportFacade.EntryPointManager.GetEntryPointsForLockingPlan(lockingplanId))
                {
                    // Loads the photo onto the entry point before it is serialized, so both the
                    // XML and the attachment below can use it.
                    this.lockingplanExportFacade.EntryPointManager.LoadPhotoForEntryPoint(entryPoint);
                    var xEntryPoint = this.serializerToolkit.EntryPointSerializer.WriteEntity(entryPoint);
                    element.Add(xEntryPoint);

                    // An entry point gets an attachment only when its XML has a picture path
                    // element with a non-blank value and a full photo is present. The file name is
                    // read back from the XML, so the archive key always equals the path written
                    // there.
                    if (xEntryPoint.Element(this.serializerToolkit.EntryPointSerializer.XPicturePath) != null)
                    {
                        var xPicturePath = xEntryPoint.Element(this.serializerToolkit.EntryPointSerializer.XPicturePath);
                        if (xPicturePath != null)
                        {
                            var filename = xPicturePath.Value;
                            if (!string.IsNullOrWhiteSpace(filename) && entryPoint.Photo != null && entryPoint.Photo.Full != null)
                            {
                                // A repeated file name makes Dictionary.Add throw, which aborts
                                // the whole export through the catch below.
                                attachments.Add(filename, new MemoryStream(entryPoint.Photo.Full));
                            }
                        }
                    }

                    counter++;
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.EntryPoint));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "EntryPoint"));
                this.SetStatisticsForEntityExported("EntryPoint", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.EntryPoint));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "EntryPoint", exception));
                throw;
            }

            return attachments;
        }

        /// <summary>
        /// Writes medium time profiles with details inside one collection element when any exist;
        /// the success line and a zero count are recorded even when there are none.
        /// </summary>
        private void ProcessFocusProMediumTimeProfiles(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "MediumTimeProfile"));
                var counter = 0;
                var timeProfiles = this.lockingplanExportFacade.MediaManager.GetMediumTimeProfilesWithDetailsForLockingPlan(lockingplanId).ToArray();
                if (timeProfiles.Any())
                {
                    var xTimeProfiles = new XElement(this.serializerToolkit.MediumProTimeProfileSerializer.CollectionElementName);
                    foreach (var timeProfile in timeProfiles)
                    {
                        xTimeProfiles.Add(this.serializerToolkit.MediumProTimeProfileSerializer.WriteEntity(timeProfile));
                        counter++;
                    }

                    element.Add(xTimeProfiles);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.MediumTimeProfile));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "MediumTimeProfile"));
                this.SetStatisticsForEntityExported("MediumTimeProfile", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.MediumTimeProfile));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "MediumTimeProfile", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes component time profiles with details inside one collection element when any
        /// exist, recording a zero count when there are none.
        /// </summary>
        private void ProcessFocusProComponentTimeProfiles(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "ComponentTimeProfile"));
                var counter = 0;
                ComponentTimeProfile[] componentTimeProfiles = this.lockingplanExportFacade.ComponentsManager.GetComponentTimeProfilesWithDetailsForLockingPlan(lockingplanId).ToArray();
                if (componentTimeProfiles.Any())
                {
                    var xTimeProfiles = new XElement(this.serializerToolkit.ComponentProTimeProfileSerializer.CollectionElementName);
                    foreach (var timeProfile in componentTimeProfiles)
                    {
                        xTimeProfiles.Add(this.serializerToolkit.ComponentProTimeProfileSerializer.WriteEntity(timeProfile));
                        counter++;
                    }

                    element.Add(xTimeProfiles);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.ComponentTimeProfile));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "ComponentTimeProfile"));
                this.SetStatisticsForEntityExported("ComponentTimeProfile", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.ComponentTimeProfile));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "ComponentTimeProfile", exception));
                throw;
            }
        }

        /// <summary>
        /// Writes access profiles inside one collection element when any exist; the result of
        /// GetAllForExport is checked with Any and then enumerated by the loop.
        /// </summary>
        private void ProcessAccessProfiles(XElement element, int lockingplanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, "AccessProfile"));
                var counter = 0;
                var accessProfiles = this.lockingplanExportFacade.AccessProfileManager.GetAllForExport(lockingplanId);
                if (accessProfiles.Any())
                {
                    var xAccessProfiles = new XElement(this.serializerToolkit.AccessProfileSerializer.CollectionElementName);
                    foreach (var ap in accessProfiles)
                    {
                        xAccessProfiles.Add(this.serializerToolkit.AccessProfileSerializer.WriteEntity(ap));
                        counter++;
                    }

                    element.Add(xAccessProfiles);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.AccessProfile));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, "AccessProfile"));
                this.SetStatisticsForEntityExported("AccessProfile", counter);
            }
            catch (Exception exception)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.AccessProfile));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, "AccessProfile", exception));
                throw;
            }
        }

        /// <summary>
        /// Messages go to the user-facing report only; the matching log entries are written
        /// separately by each step.
        /// </summary>
        private void AppendMessage(string message)
        {
            this.report?.AppendLine(message);
        }

        /// <summary>
        /// Records the count under the given entity name; each step passes a fixed name, the same
        /// one it uses in its log entries.
        /// </summary>
        private void SetStatisticsForEntityExported(string entityName, int counter)
        {
            this.statistics.SetExportedCount(entityName, counter);
        }

        /// <summary>
        /// Adds 5 percent of the budget to the running counter and reports it out of 100. With
        /// countOfPercentage 20 and actualCounter 0 each call adds 1, so the 24 calls of an export
        /// without people data reach 24 before the final SetProgress jumps to 100; with 40, each
        /// call adds 2.
        /// </summary>
        private void ComputeDonePercent()
        {
            if (this.progress == null)
            {
                return;
            }

            // Convert.ToInt32 rounds to the nearest integer instead of truncating, so each call
            // adds a whole number even when 5 percent of the budget is fractional.
            this.serviceCounter += Convert.ToInt32(this.percentageCounter * 0.05);
            this.progress.SetProgress(this.serviceCounter, 100);
        }

        #endregion
    }
}
