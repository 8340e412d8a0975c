/*
 * Merges the media of one locking plan with a nachimport XML element and keeps the database in
 * step with it. Media are read from the XML with a serializer picked by the plan's philosophy, and
 * each XML designation SeaId is turned into a database designation id. Each medium is matched by
 * SeaId against the media already stored for the plan, and the list is cut into batches of
 * MediaBatchCapacity. Each batch gets its own unit of work: new media are added and existing ones
 * are overwritten field by field. Stored media whose SeaId no longer appears in the XML are then
 * deleted, but only if their status is destroyed, and subclasses add their own steps through the
 * virtual hooks.
 */
using JetBrains.Annotations;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import
{
    /// <summary>
    /// Keeps Counter, FailedCounter, DeleteCounter and FailedDeleteCounter up to date, so callers
    /// can report how many media were imported, failed or deleted.
    /// </summary>
    public abstract class MediumOperationBase: ImportOperation, IOperationWithDeleteReport
    {
        /// <summary>
        /// Each batch is saved in one unit of work and fails as a whole, so a single bad medium
        /// marks at most this many media as failed.
        /// </summary>
        protected const int MediaBatchCapacity = 3;

        /// <summary>
        /// Management status id that SetMediumManagementStatus gives media of ex-works locking
        /// plans.
        /// </summary>
        private const int PlannedManagementStatusId = 1;
        /// <summary>
        /// Only media with this management status id may be deleted when they are missing from the
        /// XML.
        /// </summary>
        private const int DestroyedManagementStatusId = 5;

        protected MediumOperationBase(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
        {
        }


        /// <summary>
        /// Reads the whole XML, takes a snapshot of the stored SeaIds, runs the batches, and then
        /// runs the delete step against the same snapshot.
        /// </summary>
        public override void ExecuteNachImport(XElement element)
        {
            var lockingPlan = ServiceProvider.LockingPlanInfo;
            var mediumSerializer = ServiceProvider.SerializerFactory
                .Resolve<IMediumXmlSerializer>(lockingPlan.Philosophy);

            // Maps designation SeaId to database id. An XML designation with no stored match makes
            // the indexer below throw, and because ToArray runs at once, that ends the whole
            // import before any batch is saved.
            var designationMapping = GetDesignationsForMediaSerializer(mediumSerializer, lockingPlan.Id);

            // Read into an array so the serializer runs once per element and the delete step can
            // scan the same list.
            var mediaFromXml = element.Elements(mediumSerializer.ElementName)
                .Select(s =>
                        {
                            var medium = mediumSerializer.ReadEntity(s);
                            var designationId = mediumSerializer.GetDesignationSeaId(s);
                            medium.DesignationId =
                                designationMapping[designationId];
                            return new
                                   {
                                       medium,
                                       MediumTimeProfileName = mediumSerializer.ReadMediumTimeProfileName(s)
                                   };
                        })
                .ToArray();

            // Holds every stored SeaId of the plan, taken once before any batch changes the
            // database.
            int?[] mediaDbNumberList;

            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Read without tracking in a short-lived unit of work, because only the ids are
                // needed here.
                mediaDbNumberList = unitOfWork.Context.Media
                                              .AsNoTracking()
                                              .Where(m => m.LockingplanId == lockingPlan.Id)
                                              .Select(m => m.SeaId)
                                              .ToArray();
            }
            // Split into batches because for every medium, a separate presentquery must be executed.
            var batches = mediaFromXml.GroupJoin(mediaDbNumberList, mx => mx.medium.SeaId, mdbNumber => mdbNumber, (mx, joindata) => new
                                                                                                                                       {
                                                                                                                                           mx,
                                                                                                                                           joindata
                                                                                                                                       })
                                      .SelectMany(a => a.joindata.DefaultIfEmpty(), (a, m) => new
                                                                                              {
                                                                                                  a,
                                                                                                  m
                                                                                              }).Select(a => new
                                                                                                             {
                                                                                                                 isNew = !a.m.HasValue,
                                                                                                                 medium = a.a.mx.medium,
                                                                                                                 mediumTimeProfileName = a.a.mx.MediumTimeProfileName
                                                                                                             })
                                      .Select(m => Tuple.Create(m.isNew,
                                                                m.medium,
                                                                m.mediumTimeProfileName))
                                      .ToArray().GenerateBatches(MediaBatchCapacity);

            // A failing batch is logged and counted in FailedCounter, and the loop goes on with
            // the next batch; batches saved earlier stay saved.
            foreach (var batch in batches)
            {
                try
                {
                    // Only media already in the snapshot need their stored row loaded; new ones
                    // are simply added.
                    var mediaDbBatchNumbers = batch.Where(t => !t.Item1).Select(t => t.Item2.SeaId).ToArray();

                    using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        // Article is loaded with the medium because the overwrite methods write to
                        // Article properties. A batch holding only new media skips the query.
                        var dbMedia = mediaDbBatchNumbers.Any()
                                          ? unitOfWork.Context.Media.Include(m => m.Article)
                                                      .Where(m => m.LockingplanId == lockingPlan.Id &&
                                                                  mediaDbBatchNumbers.Contains(m.SeaId))
                                                      .ToArray()
                                          : new Medium[] { };

                        // Changes made here are tracked by this batch's unit of work, so they are
                        // saved by the call below.
                        NachImportMediaBatch(lockingPlan.Id, batch, dbMedia, unitOfWork);

                        SaveAndTrackChanges(unitOfWork);
                    }

                    // Counts every member of the batch, including media that were only warned
                    // about and left unchanged, such as a blocked type change.
                    this.Counter += batch.Count();
                }
                catch (Exception e)
                {
                    Register.OnFailure(e);
                    this.FailedCounter += batch.Count();
                }
            }

            #region Delete media, which cannot be found in nachimport file but are in db.

            // A stored SeaId is deleted only if it is not null and no XML medium has it. For
            // example, stored {1, 2, null} and XML {1} gives {2}.
            var mediaToDelete = mediaDbNumberList
                .Where(id => id.HasValue && mediaFromXml.All(mx => mx.medium.SeaId != id)).ToArray();
            if (mediaToDelete.Length > 0)
                NachImportMediaDelete(mediaToDelete);

            #endregion
        }

        /// <summary>
        /// Deletes only media whose status is destroyed; the others are warned about and counted as
        /// failed deletes.
        /// </summary>
        private void NachImportMediaDelete(IReadOnlyCollection<int?> deleteMedia)
        {
            try
            {
                //Research deleted media only for one locking plan.
                int destroyedCheckCounter = 0;

                List<Medium> media;

                using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    // Stored media whose SeaId no longer exists are not in this list, so they
                    // count toward neither counter.
                    media = unitOfWork.Context.Media.Include(m => m.Article).Where(m => m.LockingplanId == LockingPlanId && deleteMedia.Contains(m.SeaId)).ToList();
                    foreach (var medium in media)
                    {
                        // Make sure status is destroyed
                        if (medium.MediumManagementStatusId != DestroyedManagementStatusId)
                        {
                            // A medium that is not destroyed is kept, and the warning names its
                            // SeaId.
                            Register.Warn("Medium with SeaId:{0} is not set to 'destroyed'", medium.SeaId);
                            destroyedCheckCounter++;
                            continue;
                        }

                        // The hook runs before Remove so that dependent rows are cleared in the
                        // same unit of work.
                        OnDeleteMediumInNachImport(unitOfWork, medium);

                        unitOfWork.Context.Media.Remove(medium);
                    }

                    SaveAndTrackChanges(unitOfWork);
                }

                // Example: 5 media loaded, 2 of them not destroyed, gives DeleteCounter 3 and
                // FailedDeleteCounter 2.
                this.DeleteCounter = media.Count - destroyedCheckCounter;
                this.FailedDeleteCounter = destroyedCheckCounter;
            }
            catch (Exception ex)
            {
                Register.OnFailure(ex);
                // Any exception counts every requested SeaId as a failed delete, whatever was
                // reached before it.
                this.FailedDeleteCounter += deleteMedia.Count;
            }
        }

        /// <summary>
        /// Item1 marks a new medium, Item2 is the medium read from the XML, and Item3 is its time
        /// profile name. The medium from the XML is only attached when it is new; otherwise its
        /// values are copied onto the stored entity.
        /// </summary>
        private void NachImportMediaBatch(int id, IEnumerable<Tuple<bool, Medium, string>> xmlMediaBatch, Medium[] dbMedia, IImportUnitOfWork uow)
        {
            foreach (var x in xmlMediaBatch)
            {
                var medium = x.Item2;
                if (x.Item1)
                {
                    // A new medium gets the plan id and is marked Added, and the subclass can then
                    // attach extra data using the time profile name.
                    medium.LockingplanId = id;
                    uow.SetEntityState(medium, EntityState.Added);
                    OnNewMediumInNachImport(medium, x.Item3, uow);
                    continue;
                }

                // Single throws if the stored row is missing or appears twice, and the caller then
                // fails the whole batch.
                var mediumFromDb = dbMedia.Single(m => m.SeaId == medium.SeaId);

                // A medium cannot change its concrete type, so the stored row is left untouched
                // and the medium is still counted as imported.
                if (medium.GetType() != mediumFromDb.GetType())
                {
                    Register.Warn("Medium type change prohibited. ({0} -> {1})", mediumFromDb.GetType().Name, medium.GetType().Name);
                    continue;
                }

                // Common fields are copied first, then the fields of the mechanical or electronic
                // subtype.
                MediumOverwrite(mediumFromDb, medium);

                if (mediumFromDb is MechanicalMedium dbmechanicalMedium &&
                    medium is MechanicalMedium mechanicalMedium)
                {
                    MechanicMediumOverwrite(dbmechanicalMedium, mechanicalMedium);
                }
                else if (mediumFromDb is ElectronicMediumBase electronicMediumFromDb &&
                         medium is ElectronicMediumBase electronicMedium)
                {
                    ElectronicMediumOverwrite(electronicMediumFromDb, electronicMedium, uow);
                }
                else
                {
                    // Reached when both objects share a type that is neither mechanical nor
                    // electronic; only the common fields were copied.
                    Register.Warn("Medium (Seaid:{0}) is not mechanic and electronic either.", medium.SeaId);
                }
            }
        }


        /// <summary>
        /// Default does nothing; subclasses add the related data for a new medium here.
        /// </summary>
        protected virtual void OnNewMediumInNachImport(Medium medium, string timeProfileName, IImportUnitOfWork uow)
        {
        }
        /// <summary>
        /// Removes job transfers and entity changes that point at the medium, so that the medium
        /// itself can be removed.
        /// </summary>
        protected virtual void OnDeleteMediumInNachImport(IImportUnitOfWork uow, Medium medium)
        {
            uow.BulkDelete(uow.Context.JobTransfers.Where(jt => jt.MediumId == medium.Id));
            uow.BulkDelete(uow.Context.EntityChanges.Where(jt => jt.MediumId == medium.Id));
        }

        protected virtual void MechanicMediumOverwrite(MechanicalMedium dbMechanicMedium,
                                                       [NotNull] MechanicalMedium mechanicMedium)
        {
            // The only mechanical-specific field that is copied.
            dbMechanicMedium.MechanicalMediaId = mechanicMedium.MechanicalMediaId;
        }

        protected virtual void ElectronicMediumOverwrite(ElectronicMediumBase dbElectronicMedium,
                                                         ElectronicMediumBase electronicMedium, IImportUnitOfWork uow)
        {
            // Always override following properties since they might change.
            dbElectronicMedium.Article.BowColor = electronicMedium.Article.BowColor;
            // Both values are written to the stored Article, which was loaded together with the
            // medium.
            dbElectronicMedium.Article.MultiApplicationId = electronicMedium.Article.MultiApplicationId;

            // The block count is changed only when a stored capacity row with the medium's
            // MediumCapacityId exists. Example: stored 4 and XML 8 gives 8, while stored 8 and XML
            // 4 keeps 8.
            if (dbElectronicMedium is StandardUseElectronicMedium dbstandardUseMedium &&
                electronicMedium is StandardUseElectronicMedium standardUseMedium &&
                uow.Context.MediaCapacities.SingleOrDefault(c => c.Id == dbstandardUseMedium.MediumCapacityId) != null)
            {
                if (dbstandardUseMedium.MediumCapacity.BlockCount < standardUseMedium.MediumCapacity.BlockCount)
                {
                    // Only increase the block count.
                    dbstandardUseMedium.MediumCapacity.BlockCount = standardUseMedium.MediumCapacity.BlockCount;
                }
            }
            // These identifiers are copied without a check, so a null from the XML replaces the
            // stored value.
            dbElectronicMedium.UniqueIdMedium = electronicMedium.UniqueIdMedium;
            dbElectronicMedium.LegicUid2 = electronicMedium.LegicUid2;
            dbElectronicMedium.MyfareId = electronicMedium.MyfareId;
            dbElectronicMedium.TransponderAws = electronicMedium.TransponderAws;
            dbElectronicMedium.ReserveId = electronicMedium.ReserveId;
            dbElectronicMedium.Article.ChipMemorySize = electronicMedium.Article.ChipMemorySize;
            dbElectronicMedium.Article.ContactTechnologyId = electronicMedium.Article.ContactTechnologyId;


            // ContactLessTechnology is copied only when both sides are FocusPlus media.
            if (dbElectronicMedium is FocusPlusElectronicMedium fDbElectronicMedium &&
                electronicMedium is FocusPlusElectronicMedium fElectronicMedium)
            {
                fDbElectronicMedium.ContactLessTechnology = fElectronicMedium.ContactLessTechnology;
            }
        }

        protected virtual void MediumOverwrite(Medium dbMedium,
                                               Medium medium)
        {
            // DesignationId already holds the database id mapped in ExecuteNachImport.
            dbMedium.DesignationId = medium.DesignationId;
            dbMedium.ArticleNumber = medium.ArticleNumber;
            dbMedium.Amount = medium.Amount;
            // A stored description that is not empty is kept; the XML value fills only an empty or
            // null one.
            if (string.IsNullOrEmpty(dbMedium.Description))
                dbMedium.Description = medium.Description;
            dbMedium.MediumTypeId = medium.MediumTypeId;
            // Writes through Article, so it needs the Article loaded by the batch query.
            dbMedium.Article.KeyTypeId = medium.Article.KeyTypeId;
        }

        /// <summary>
        /// Changes the status only for ex-works locking plans; for any other source type the medium
        /// keeps its current status.
        /// </summary>
        protected void SetMediumManagementStatus(Medium medium)
        {
            // Set medium management status to "planned" if ex-works.
            if (ServiceProvider.LockingPlanInfo.SourceType == SourceType.ExWorks)
            {
                medium.MediumManagementStatusId = PlannedManagementStatusId;
            }
        }

        /// <summary>
        /// Designations without a SeaId are left out. Two designations with the same SeaId in one
        /// plan make ToDictionary throw.
        /// </summary>
        protected Dictionary<int?, int> GetDesignationsForMediaSerializer(IMediumXmlSerializer mediumSerializer, int lockingPlanId)
        {
            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                return unitOfWork.Context.Designations.AsNoTracking().Where(d => d.LockingplanId == lockingPlanId && d.SeaId != null)
                                 .ToDictionary(d => d.SeaId, d => d.Id);
            }
        }
    }
}
