/*
 * Restores people-related records from an XML backup element into the database, in three stages:
 * person groups, then person statuses, then people. Groups and statuses are saved first and
 * recorded in an import stack under their import ids. Each person's StatusId and GroupId are then
 * translated through that stack into the new database ids. Each person may also be matched to an
 * existing row, given a photo from the attachments, and linked to media and their locking plans.
 * Every stage writes log lines, report messages and restored/not-restored counts, and the entry
 * method moves a progress indicator from 0 to 100.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Restore;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using System;
using System.Data.Entity;
using Photo = ObroRio.EasyAccess.Data.Model.People.Photo;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.ImportExport.Services.Restore
{
    /// <summary>
    /// Keeps the report, logger, statistic and progress objects in fields for the duration of a
    /// restore call, so the private stages can reach them without passing them along.
    /// </summary>
    public class PeopleRestorer
    {
        private readonly ISerializerToolkit serializerToolkit;
        /// <summary>
        /// Maps import ids from the backup to the entities saved in this run; the person stage
        /// depends on groups and statuses having been added here first.
        /// </summary>
        private readonly ImportStack<IEntity<int>> importStack = new ImportStack<IEntity<int>>();
        private IRestoreLogger restoreLogger;
        private IRestoreStatistic restoreStatistic;
        private IMessageBuilder report;
        private IProgressIndicator progress;

        public PeopleRestorer(ISerializerToolkit serializerToolkit)
        {
            this.serializerToolkit = serializerToolkit;
        }

        /// <summary>
        /// Runs the three stages in a fixed order, because people refer to groups and statuses only
        /// by import id. mediaRefCache maps media references read from a person element to medium
        /// ids already in the database. reportMessage and progressIndicator may be null.
        /// </summary>
        public void RestorePeopleFromXElement(
            XElement element,
            Dictionary<string, MemoryStream> attachments,
            Dictionary<int, int> mediaRefCache,
            IMessageBuilder reportMessage,
            IRestoreLogger restoreLogger,
            IRestoreStatistic statistic,
            IProgressIndicator progressIndicator)
        {
            report = reportMessage;
            this.restoreLogger = restoreLogger;
            restoreStatistic = statistic;
            progress = progressIndicator;

            // Progress goes 0, 30, 60, 95 and 100 out of 100 as each stage finishes.
            ReportProgress(0, 100);

            // Groups and statuses share this one unit of work, while the person stage opens its
            // own unit of work for each person.
            using (var unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                this.restoreLogger.Info("People restore started!");
                ProcessPersonGroups(unitOfWork, element);
                ReportProgress(30, 100);
                ProcessPersonStatus(unitOfWork, element);
                ReportProgress(60, 100);
                ProcessPeople(element, attachments, mediaRefCache);
                ReportProgress(95, 100);
            }

            ReportProgress(100, 100);
            // Any entity type with not-restored data downgrades the result to
            // SuccessWithDataErrors, even when every stage ran to the end.
            restoreStatistic.IsSuccessful = restoreStatistic.ContainsNotRestoredData
                ? ImportStatisticStatus.SuccessWithDataErrors
                : ImportStatisticStatus.Success;
        }

        /// <summary>
        /// Does nothing when no report builder was passed in.
        /// </summary>
        private void AppendMessage(string message) => report?.AppendLine(message);

        #region ProcessPersonGroup
        private void ProcessPersonGroups(IUnitOfWork unitOfWork, XElement element)
        {
            restoreLogger.Info("Person Groups restore started!");
            var counter = 0;
            var notRestoredCounter = 0;

            XElement definitions = element.Element(serializerToolkit.PersonGroupSerializer.DefinitionsElementName);
            // A missing definitions element ends the stage with no log line, report message or
            // statistics for groups.
            if (definitions == null)
                return;

            var personGroups = definitions.Element(serializerToolkit.PersonGroupSerializer.CollectionElementName);
            if (personGroups == null)
            {
                restoreLogger.Info("No person groups to restore");
                return;
            }

            foreach (var personGroupElement in personGroups.Elements(serializerToolkit.PersonGroupSerializer.ElementName))
            {
                PersonGroup personGroup = null;
                try
                {
                    personGroup = serializerToolkit.PersonGroupSerializer.ReadEntity(personGroupElement);
                    var importId = serializerToolkit.PersonGroupSerializer.GetImportId(personGroupElement, true);
                    // Saving each group on its own gives it a database id before it goes into the
                    // import stack, and it limits a failure to that single group.
                    unitOfWork.SetEntityState(personGroup, EntityState.Added);
                    unitOfWork.SaveChanges();
                    counter++;
                    importStack.AddEntity(importId, personGroup);
                }
                catch (Exception ex)
                {
                    // Detaching a group that failed to save keeps it from being retried, and
                    // failing again, on every later SaveChanges of the shared unit of work.
                    if (personGroup != null)
                        unitOfWork.SetEntityState(personGroup, EntityState.Detached);
                    // The resource text gets an extra "{1}" slot, so the log line carries the
                    // exception message after the table name.
                    restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.PeopleGroup, ex.Message));
                    AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.PeopleGroup));
                    notRestoredCounter++;
                }
            }

            // Appended whether or not some groups failed; failures have already been reported one
            // by one in the loop.
            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.PeopleGroup));
            SetStatisticsForEntityRestored(nameof(PersonGroup), counter);
            SetStatisticsForEntityNotRestored(nameof(PersonGroup), notRestoredCounter);
            restoreLogger.Info("Person Groups successfully restored!");
        }
        #endregion

        #region ProcessPersonStatus
        /// <summary>
        /// Mirrors the group stage for person statuses, registering each saved status in the import
        /// stack under its import id.
        /// </summary>
        private void ProcessPersonStatus(IUnitOfWork unitOfWork, XElement element)
        {
            restoreLogger.Info("Person Status restore started!");
            var counter = 0;
            var notRestoredCounter = 0;

            XElement definitions = element.Element(serializerToolkit.PersonStatusSerializer.DefinitionsElementName);
            if (definitions == null)
                return;

            var personStatus = definitions.Element(serializerToolkit.PersonStatusSerializer.CollectionElementName);
            // Unlike the group stage, a missing collection element returns without a log line.
            if (personStatus == null)
            {
                return;
            }

            foreach (var status in personStatus.Elements(serializerToolkit.PersonStatusSerializer.ElementName))
            {
                PersonStatus personStatus1 = null;
                try
                {
                    personStatus1 = serializerToolkit.PersonStatusSerializer.ReadEntity(status);
                    var importId = serializerToolkit.PersonStatusSerializer.GetImportId(status, true);
                    unitOfWork.SetEntityState(personStatus1, EntityState.Added);
                    unitOfWork.SaveChanges();
                    counter += 1;
                    importStack.AddEntity(importId, personStatus1);
                }
                catch (Exception ex)
                {
                    if (personStatus1 != null)
                        unitOfWork.SetEntityState(personStatus1, EntityState.Detached);
                    notRestoredCounter++;
                    restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.PersonStatus, ex.Message));
                    AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.PersonStatus));
                }
            }

            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.PersonStatus));
            SetStatisticsForEntityRestored(nameof(PersonStatus), counter);
            SetStatisticsForEntityNotRestored(nameof(PersonStatus), notRestoredCounter);
            restoreLogger.Info("Person Status successfully restored!");
        }
        #endregion

        #region ProcessPeople
        /// <summary>
        /// Restores each person element, resolving its status and group through the import stack,
        /// so it must run after the other two stages.
        /// </summary>
        private void ProcessPeople(
            XElement element,
            Dictionary<string, MemoryStream> attachments,
            Dictionary<int, int> mediaRefCache)
        {
            var counter = 0;
            var notRestoredCounter = 0;

            // Only the direct children of the root element with the person element name are read.
            var people = element.Elements(serializerToolkit.PersonSerializer.ElementName);

            foreach (var personElement in people)
            {
                Person newPerson = null;
                // A fresh unit of work per person keeps one person's failure or tracked entities
                // from affecting the next.
                using (var unitOfWork = new UnitOfWork("GarveDexAccess"))
                {
                    try
                    {
                        newPerson = serializerToolkit.PersonSerializer.ReadEntity(personElement);

                        // The serializer leaves the import id in StatusId. For example, if status
                        // import id 7 was saved with Id 12, this line sets StatusId to 12.
                        if (newPerson.StatusId != null)
                        {
                            IEntity<int> status = importStack.GetEntityByTypeAndImportId(typeof(PersonStatus), newPerson.StatusId.Value).Entity;
                            newPerson.StatusId = status.Id;
                        }

                        if (newPerson.GroupId != null)
                        {
                            IEntity<int> group = importStack.GetEntityByTypeAndImportId(typeof(PersonGroup), newPerson.GroupId.Value).Entity;
                            newPerson.GroupId = group.Id;
                        }

                        var state = EntityState.Added;
                        // When the PersonalId already exists, the first stored person with the
                        // same first and last name is fetched. If that person also has the same
                        // PersonalId, the row is updated instead of added.
                        if (unitOfWork.Context.People.Any(p => p.PersonalId == newPerson.PersonalId))
                        {
                            var personEntity = unitOfWork.Context.People.AsNoTracking()
                                .FirstOrDefault(p => p.FirstName == newPerson.FirstName && p.LastName == newPerson.LastName);
                            if (personEntity != null && personEntity.PersonalId == newPerson.PersonalId)
                            {
                                // Taking the stored Id and Timestamp makes the Modified save
                                // target the existing row using its stored Timestamp value.
                                newPerson.Id = personEntity.Id;
                                newPerson.Timestamp = personEntity.Timestamp;
                                state = EntityState.Modified;
                            }
                            else
                            {
                                // Clearing PersonalId lets the person be added as a new row
                                // without reusing an id already held by another person.
                                newPerson.PersonalId = null;
                            }
                        }

                        // The picture element's value is the key into the attachments; with no
                        // matching key, no bytes are copied and the photo is built from an empty
                        // stream.
                        var xPicture = personElement.Element(serializerToolkit.PersonSerializer.XPicturePath);
                        if (xPicture != null)
                        {
                            newPerson.Photo = new Photo();

                            using (var photoSourceStream = new MemoryStream())
                            {
                                var photoStream = attachments
                                    .FirstOrDefault(key => key.Key == xPicture.Value).Value;
                                photoStream?.CopyTo(photoSourceStream);
                                ImageHelper.SetFullImage(photoSourceStream, newPerson.Photo);
                            }
                        }

                        unitOfWork.SetEntityState(newPerson, state);
                        unitOfWork.SaveChanges();
                        // The person counts as restored once this save succeeds, before media and
                        // locking plans are linked.
                        counter++;

                        // This runs after the save, so newPerson.Id holds the database id that is
                        // written into each medium.
                        var mediaIds = AssignMediaToPerson(personElement, newPerson, mediaRefCache, unitOfWork);

                        if (mediaIds.Count > 0)
                        {
                            // The ids are distinct locking plan ids, so each plan is added to the
                            // person once, even when several of the person's media belong to it.
                            foreach (var lockingPlanId in mediaIds)
                            {
                                var lockingplan = unitOfWork.Context.Lockingplans.First(lp => lp.Id == lockingPlanId);
                                newPerson.LockingPlans.Add(lockingplan);
                            }
                            unitOfWork.SaveChanges();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (newPerson != null)
                            unitOfWork.SetEntityState(newPerson, EntityState.Detached);
                        notRestoredCounter++;
                        restoreLogger.Error(string.Format(RestoreStrings.RestoreUnexpectedError + "Error: {1}", TableNames.Person, ex.Message));
                        AppendMessage(string.Format(RestoreStrings.RestoreUnexpectedError, TableNames.Person));
                    }
                }
            }

            AppendMessage(string.Format(RestoreStrings.RestoreEntitySuccessful, TableNames.Person));
            SetStatisticsForEntityRestored(nameof(Person), counter);
            SetStatisticsForEntityNotRestored(nameof(Person), notRestoredCounter);
            restoreLogger.Info("Person successfully restored!");
        }

        /// <summary>
        /// Passes the count to the statistic object under the entity type name.
        /// </summary>
        private void SetStatisticsForEntityRestored(string entityName, int counter)
        {
            restoreStatistic.SetRestoredCount(entityName, counter);
        }

        /// <summary>
        /// Returns the distinct locking plan ids of the media it hands over. For example, if refs 3
        /// and 4 map to media 41 and 42, both in plan 5, both media get this person's Id and the
        /// result is {5}.
        /// </summary>
        private ICollection<int> AssignMediaToPerson(XElement personElement, Person newPerson, Dictionary<int, int> mediaRefCache, IUnitOfWork unitOfWork)
        {
            var mediaRefs = serializerToolkit.PersonSerializer.ReadAssignedMedia(personElement);
            var lockingPlanIds = new HashSet<int>();

            foreach (var mediaRef in mediaRefs)
            {
                int mediumId;
                // References missing from the cache, and cached ids with no medium row, are
                // skipped without a message.
                if (mediaRefCache.TryGetValue(mediaRef, out mediumId))
                {
                    var medium = unitOfWork.Context.Media.FirstOrDefault(m => m.Id == mediumId);
                    if (medium == null)
                        continue;

                    lockingPlanIds.Add(medium.LockingplanId);
                    medium.PersonId = newPerson.Id;
                    // Assigning a medium to a person also marks it as handed over.
                    medium.MediumManagementStatusId = MediaManagementStatus.HandedOver;

                    unitOfWork.SetEntityState(medium, EntityState.Modified);
                    unitOfWork.SaveChanges();
                }
            }
            return lockingPlanIds;
        }

        /// <summary>
        /// Records how many entities of this type failed to restore.
        /// </summary>
        private void SetStatisticsForEntityNotRestored(string entityName, int counter)
        {
            restoreStatistic.SetNotRestoredCount(entityName, counter);
        }
        #endregion

        #region ProgressIndicator
        /// <summary>
        /// Does nothing when no progress indicator was passed in.
        /// </summary>
        private void ReportProgress(int done, int total) => progress?.SetProgress(done, total);
        #endregion
    }
}
