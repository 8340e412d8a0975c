/*
 * Turns people, their groups and their statuses into XML elements for a lockingplan export, and
 * hands person photos to a backup archive. ExportPeopleToXDocument stores the report, statistics
 * and logger in fields that the private helpers share, so it must run first in every call. It then
 * collects the person elements and adds one definitions element holding the group and status
 * collections. Each step catches its own errors: it adds a failure line to the report, logs it,
 * and lets the export continue with whatever it already built. Only a failure outside those steps
 * makes the method return null.
 */
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Services.Export
{
    /// <summary>
    /// Exports people, person groups and person status to xml elements.
    /// </summary>
    public class PeopleXmlExporter
    {
        private readonly ISerializerToolkit serializerToolkit;
        private readonly ILockingplanExportFacade lockingplanExportFacade;

        /// <summary>
        /// Per-call state, replaced on every export. Concurrent calls on one instance would
        /// overwrite each other's report, statistics and logger.
        /// </summary>
        private IMessageBuilder report;
        private ExportLockingplanStatistic statistics;
        private IExportLogger exportLoggerService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeopleXmlExporter" /> class.
        /// </summary>
        /// <param name="serializerToolkit">The serializer toolkit.</param>
        /// <param name="lockingplanExportFacade">The lockingplan export facade.</param>
        public PeopleXmlExporter(ISerializerToolkit serializerToolkit, ILockingplanExportFacade lockingplanExportFacade)
        {
            this.serializerToolkit = serializerToolkit;
            this.lockingplanExportFacade = lockingplanExportFacade;
        }

        /// <summary>
        /// Exports the people and their definitions to XElements.
        /// </summary>
        /// <param name="reportMessage">The report message.</param>
        /// <param name="progressIndicator">The progress indicator.</param>
        /// <param name="exportStatistic">The export statistic.</param>
        /// <param name="lockingPlanExportOperation">The type of export operation determines which data will get exported (all except personal data, all including personal data or only person data related to lockingplan)</param>
        /// <param name="exportLogger">The export logger.</param>
        /// <param name="archive">The archive receiving the person pictures.</param>
        /// <param name="lockingplanId">The lockingplan id.</param>
        /// <returns>
        /// the exported xml elements, or null if the export failed
        /// </returns>
        /// <exception cref="System.InvalidOperationException">unsupported export operation</exception>
        public IEnumerable<XElement> ExportPeopleToXDocument(IMessageBuilder reportMessage, IProgressIndicator progressIndicator, ExportLockingplanStatistic exportStatistic, LockingPlanExportOperation lockingPlanExportOperation, IExportLogger exportLogger, BackupArchiveBuilder archive, int lockingplanId)
        {
            // NotIncludingPersonalData selects no people, so it is rejected before any state is changed.
            if (lockingPlanExportOperation == LockingPlanExportOperation.NotIncludingPersonalData)
            {
                throw new InvalidOperationException("unsupported export operation");
            }

            try
            {
                // Person elements come first in the result and the definitions element last.
                var documents = new List<XElement>();
                this.report = reportMessage;
                this.statistics = exportStatistic;
                this.exportLoggerService = exportLogger;

                // true limits people to the given lockingplan; otherwise every person with details
                // is exported.
                foreach (var personTuple in this.ProcessPeople(lockingplanId, lockingPlanExportOperation == LockingPlanExportOperation.IncludingPersonalDataRelatedToLP))
                {
                    documents.Add(personTuple.Item1);
                    // Only people with a full photo carry a stream. Each stream is added under the
                    // name produced by the person serializer.
                    if (personTuple.Item3 != null)
                    {
                        archive.AddAttachment(personTuple.Item3, personTuple.Item2);
                    }
                }

                // 0 tells the definition helpers to export every group and status. A positive Id
                // limits them to those used by that lockingplan's people.
                documents.Add(this.ProcessPersonDefinition(lockingPlanExportOperation == LockingPlanExportOperation.IncludingPersonalDataRelatedToLP ? lockingplanId : 0));

                return documents;
            }
            catch (Exception ex)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Lockingplan));
                // Logged with Info rather than Error, which the per-entity helpers use.
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportUnexpectedErrorLog, TableNames.Lockingplan, ex));

                // null signals failure; callers must check for it before enumerating.
                return null;
            }
        }

        /// <summary>
        /// The plan Id always goes to the person serializer. singlePlanPeople decides whether it
        /// also limits which people are read.
        /// </summary>
        private List<Tuple<XElement, string, MemoryStream>> ProcessPeople(int mediaAssociationPlanId, bool singlePlanPeople)
        {
            List<Tuple<XElement, string, MemoryStream>> exportedPeopleDocuments = new List<Tuple<XElement, string, MemoryStream>>();
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, $"{nameof(Person)}"));
                int exportedPersons = 0;
                var persons = singlePlanPeople ? this.lockingplanExportFacade.PeopleManager.GetAllPeopleFromLockingPlan(mediaAssociationPlanId) :
                    this.lockingplanExportFacade.PeopleManager.GetAllPeopleWithDetails();
                // Set before any WriteEntity call, and set even when all people are exported.
                this.serializerToolkit.PersonSerializer.SetLockingPlan(mediaAssociationPlanId);
                foreach (var person in persons)
                {
                    // Photos are loaded person by person, just before serializing, so WriteEntity
                    // and the picture check below see the loaded photo.
                    this.lockingplanExportFacade.PeopleManager.LoadPhotoForPerson(person);
                    var xPerson = this.serializerToolkit.PersonSerializer.WriteEntity(person);
                    MemoryStream pictureStream = null;
                    string pictureName = null;
                    if (person.Photo?.Full != null)
                    {
                        pictureName = this.serializerToolkit.PersonSerializer.GetPersonPictureName(person);
                        // The stream wraps the photo's byte array directly and is added to the
                        // archive by the caller.
                        pictureStream = new MemoryStream(person.Photo.Full);
                    }
                    exportedPeopleDocuments.Add(Tuple.Create(xPerson, pictureName, pictureStream));
                    exportedPersons++;
                }
                // The success message, the log line and the statistics count are produced only
                // when every person was serialized. After a failure, no count is recorded.
                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.Person));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, $"{nameof(Person)}"));
                this.SetStatisticsForEntityExported(nameof(Person), exportedPersons);
            }
            catch (Exception ex)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.Person));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, $"{nameof(Person)}", ex));
            }
            // After an exception, the entries built before it are still returned, so the export
            // goes on with a partial list.
            return exportedPeopleDocuments;
        }

        private XElement ProcessPersonDefinition(int lockingplanId)
        {
            // The definitions wrapper takes its name from the group serializer but holds both the
            // group and the status collections. It is returned even when both are empty.
            var personDefinitions = new XElement(this.serializerToolkit.PersonGroupSerializer.DefinitionsElementName);

            this.ProcessPersonGroups(personDefinitions, lockingplanId);

            this.ProcessPersonStatus(personDefinitions, lockingplanId);

            return personDefinitions;
        }

        private void ProcessPersonGroups(XElement element, int lockingPlanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, $"{nameof(PersonGroup)}"));

                int allPersonGroupsCount = 0;
                IEnumerable<PersonGroup> persons;

                // single lockingplan or all lockingplans
                // distinct by unique ids
                if (lockingPlanId > 0)
                {
                    // A group shared by several people is written once. If three people have
                    // groups 5, 5 and 7, the comparer keeps groups 5 and 7. People with no group
                    // are skipped first.
                    persons = this.lockingplanExportFacade.PeopleManager
                        .GetAllPeopleFromLockingPlan(lockingPlanId).Where(p => p.Group != null)
                        .Select(p => p.Group).DistinctBy((a, b) => a.Id == b.Id);
                }
                else
                {
                    // Without a lockingplan filter, every group is exported, including groups that
                    // no person uses.
                    persons = this.lockingplanExportFacade.PeopleManager.GetAllGroups();
                }

                // group data group
                if (persons.Any())
                {
                    var personGroupDefinition = new XElement(this.serializerToolkit.PersonGroupSerializer.CollectionElementName);
                    foreach (var personGroup in persons)
                    {
                        personGroupDefinition.Add(this.serializerToolkit.PersonGroupSerializer.WriteEntity(personGroup));
                        allPersonGroupsCount++;
                    }

                    element.Add(personGroupDefinition);
                }
                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.PeopleGroup));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, $"{nameof(PersonGroup)}"));
                this.SetStatisticsForEntityExported(nameof(PersonGroup), allPersonGroupsCount);
            }
            catch (Exception ex)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.PeopleGroup));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, $"{nameof(PersonGroup)}", ex));
            }
        }

        private void ProcessPersonStatus(XElement element, int lockingPlanId)
        {
            try
            {
                this.exportLoggerService.Info(string.Format(LockingplanExportString.ExportEntityStarted, $"{nameof(PersonStatus)}"));

                int allPersonStatusCount = 0;
                IEnumerable<PersonStatus> personStatus;

                // single lockingplan or all lockingplans
                // distinct by unique ids
                if (lockingPlanId > 0)
                {
                    // Status entries are deduplicated by Id just like groups, from the people of
                    // the given lockingplan.
                    personStatus = this.lockingplanExportFacade.PeopleManager
                        .GetAllPeopleFromLockingPlan(lockingPlanId).Where(p => p.Status != null)
                        .Select(p => p.Status).DistinctBy((a, b) => a.Id == b.Id);
                }
                else
                {
                    // All statuses of every lockingplan, whether or not a person uses them.
                    personStatus = this.lockingplanExportFacade.PeopleManager.GetAllPersonStatusOfAllLockingPlans();
                }

                // person status
                if (personStatus.Any())
                {
                    var personStatusDefinition = new XElement(this.serializerToolkit.PersonStatusSerializer.CollectionElementName);
                    foreach (var personGroup in personStatus)
                    {
                        personStatusDefinition.Add(this.serializerToolkit.PersonStatusSerializer.WriteEntity(personGroup));
                        allPersonStatusCount++;
                    }

                    element.Add(personStatusDefinition);
                }

                this.AppendMessage(string.Format(ExportStrings.ExportEntitySuccessful, TableNames.PersonStatus));
                this.exportLoggerService.Info(string.Format(ExportStrings.ExportEntitySuccessful, $"{nameof(PersonStatus)}"));
                this.SetStatisticsForEntityExported(nameof(PersonStatus), allPersonStatusCount);
            }
            catch (Exception ex)
            {
                this.AppendMessage(string.Format(ExportStrings.ExportUnexpectedError, TableNames.PersonStatus));
                this.exportLoggerService.Error(string.Format(ExportStrings.ExportUnexpectedErrorLog, $"{nameof(PersonStatus)}", ex));
            }
        }

        private void AppendMessage(string message)
        {
            // A null report is allowed; messages are then dropped.
            this.report?.AppendLine(message);
        }

        private void SetStatisticsForEntityExported(string entityName, int counter)
        {
            // The statistics object must be set before any helper reaches this point, since it is
            // used without a null check.
            this.statistics.SetExportedCount(entityName, counter);
        }
    }
}
