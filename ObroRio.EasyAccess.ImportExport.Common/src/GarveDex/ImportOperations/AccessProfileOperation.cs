/*
 * Imports access profiles from an XML element into the current locking plan, then links them to
 * door groups, components and media, and recomputes medium capacities. Executing first inserts
 * every profile in one unit of work. It keeps each profile's resolved relation ids in a dictionary
 * keyed by profile name. Only if that save succeeds does it re-read the stored profiles to get
 * their database ids, match them back by name, register them in the shared entity cache and insert
 * relation rows in batches. UpdateMediaCapacities then sums the BlockSize of each medium's
 * profiles, so it depends on the relation rows written before it.
 */
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Import;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.AccessProfiles;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class AccessProfileOperation : BaseOperation
    {
        public AccessProfileOperation(
            IOperationRegister register,
            IImportOperationServiceProvider serviceProvider
        )
            : base(register, serviceProvider)
        {
        }

        protected override void Executing(XElement element)
        {
            // Each profile is an element named serializer.ElementName inside a collection element
            // directly under the given element; other children are ignored.
            var serializer = ResolveSerializer<IFocusProAccessProfileXmlSerializer>();
            var datasets = element
                .Elements(serializer.CollectionElementName)
                .Elements(serializer.ElementName)
                .ToArray();
            int c = 0;
            int geber = datasets.Length;
            var data = new Dictionary<string, AccessProfileData>();
            // These code-to-id maps from the shared cache let the serializer turn codes in the XML
            // into ids without database lookups; a duplicate code in the cache makes ToDictionary
            // throw before any profile is read.
            var cachedDoorGroups = EntityCache.GetRecords<DoorGroup>().ToDictionary(d => d.DoorGroupCode, d => d.Id);
            var cachedComponents = EntityCache.GetRecords<ElectronicComponent>().ToDictionary(ec => ec.CylinderCode, ec => ec.Id);
            var cachedMedia = EntityCache.GetRecords<Medium>().OfType<ElectronicMediumBase>().ToDictionary(m => m.MediumCode, m => m.Id);
            using (var ctx = CreateUnitOfWork())
            {
                foreach (var ds in datasets)
                {
                    c++;
                    var profile = serializer.ReadEntity(ds);
                    profile.LockingplanId = LockingPlanId;
                    int importId = serializer.GetImportId(ds, true);
                    Console.WriteLine("AccessProfile {0}: {1}/{2}", importId, c, geber);

                    var medTimeProfileId = serializer.GetMediumTimeProfileId(ds);
                    if (medTimeProfileId != null)
                    {
                        // The XML holds the time profile's import id; the shared cache maps it to
                        // the already imported entity, whose database Id is stored on the profile.
                        profile.MediumTimeProfileId = EntityCache.GetRecord<Data.Model.TimeProfiles.MediumTimeProfile>(medTimeProfileId.Value).Id;
                    }

                    var dgroups = serializer.GetAllowedDoorGroupIds(ds, cachedDoorGroups);
                    var acomps = serializer.GetAllowedComponentIds(ds, cachedComponents);
                    var dcomps = serializer.GetDeniedComponentIds(ds, cachedComponents);
                    var media = serializer.GetAssignedMediaCodesIds(ds, cachedMedia);

                    // Relation ids are kept by name because the profile has no database id until
                    // it is saved; Add throws on a second profile with the same name, outside the
                    // try below, so the whole import stops.
                    data.Add(profile.Name, new AccessProfileData()
                    {
                        ImpportId = importId,
                        AllowedDoorGroups = dgroups,
                        AllowedComponents = acomps,
                        DeniedComponents = dcomps,
                        AssignedMedia = media
                    });

                    // Profiles are only queued here and reach the database in the single
                    // SaveChanges below, so one failure fails the whole set and counts all of them
                    // as failed.
                    ctx.BulkInsert(new[] { profile });
                }

                try
                {
                    ctx.SaveChanges();
                    Counter = data.Count;
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                    FailedCounter = data.Count;
                }
            }

            // Relations and capacities need the saved profiles, so they are skipped when the
            // insert failed.
            if (FailedCounter > 0)
                return;

            InsertAccessProfileReferences(data);

            UpdateMediaCapacities();
        }

        private void InsertAccessProfileReferences(Dictionary<string, AccessProfileData> data)
        {
            AccessProfile[] inserted;
            using (var it = CreateUnitOfWork())
            {
                // Reading back by locking plan gives the database-generated ids, and the profiles
                // are then matched to their parsed data by Name.
                inserted = it.Context.AccessProfiles.AsNoTracking().Where(ap => ap.LockingplanId == LockingPlanId).ToArray();
            }

            // Each batch gets its own unit of work and try block, so a failing batch is reported
            // and the following batches still run.
            var batches = inserted.Split(1000).ToArray();
            int batchCounter = 0;
            foreach (var batch in batches)
            {
                batchCounter++;
                Register.Trace("AccessProfile Relations {0}/{1}", batchCounter, batches.Length);

                try
                {
                    using (var it = CreateUnitOfWork())
                    {
                        foreach (var accessProfile in batch)
                        {
                            // A stored profile of this locking plan whose name is not in data
                            // throws KeyNotFoundException here; the catch reports it, and none of
                            // that batch's rows are saved.
                            var profile = data[accessProfile.Name];
                            // Registering the profile under its import id lets later operations
                            // resolve references to it through the shared cache.
                            EntityCache.AddRecord(profile.ImpportId, accessProfile);

                            var adg = profile.AllowedDoorGroups.Select(d => new AccessProfileAllowedDoorGroup() { AccessProfileId = accessProfile.Id, DoorGroupId = d });
                            var acomps = profile.AllowedComponents.Select(c => new AccessProfileAllowedComponent() { AccessProfileId = accessProfile.Id, ElectronicComponentId = c });
                            var dcomps = profile.DeniedComponents.Select(c => new AccessProfileDeniedComponent() { AccessProfileId = accessProfile.Id, ElectronicComponentId = c });
                            var media = profile.AssignedMedia.Select(m => new AccessProfileAssignedMedium() { AccessProfileId = accessProfile.Id, MediumId = m });

                            it.BulkInsert(adg);
                            it.BulkInsert(acomps);
                            it.BulkInsert(dcomps);
                            it.BulkInsert(media);
                        }

                        it.SaveChanges();
                    }
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                }
            }
        }

        private void UpdateMediaCapacities()
        {
            Dictionary<int, int?> media;
            using (var ctx = CreateUnitOfWork())
            {
                // Casting BlockSize to int? lets a medium with no assigned profiles yield null
                // instead of failing. For example, profiles with block sizes 2 and 3 give 5, and
                // no profiles give null.
                media = ctx.Context.FocusPlusElectronicMedia.AsNoTracking()
                    .Where(m => m.LockingplanId == LockingPlanId)
                    .Select(m => new { Id = m.Id, Sum = m.AccessProfiles.Sum(ap => (int?)ap.BlockSize) })
                    .ToDictionary(t => t.Id, t => t.Sum);
            }

            var batches = media.GenerateBatches(1000).ToArray();
            int batchCounter = 0;
            foreach (var batch in batches)
            {
                batchCounter++;
                Register.Trace("Medium Capacities {0}/{1}", batchCounter, batches.Length);

                try
                {
                    using (var ctx = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        var ids = batch.Select(t => t.Key).ToList();
                        // Include loads MediumCapacity so it can be set below, and the entities
                        // are tracked so SaveChanges writes the change; the ids filter limits the
                        // query to this batch.
                        var update = ctx.Context.FocusPlusElectronicMedia.Include(m => m.MediumCapacity).Where(m => ids.Contains(m.Id)).ToArray();
                        foreach (var m in update)
                        {
                            // A null sum becomes 0, so a medium without profiles is reset to no
                            // occupied blocks.
                            m.MediumCapacity.OccupiedBlocks = media[m.Id] ?? 0;
                        }

                        ctx.SaveChanges();
                    }
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                }
            }
        }

        /// <summary>
        /// Holds one profile's import id and resolved relation ids between the profile insert and
        /// the relation insert.
        /// </summary>
        private class AccessProfileData
        {
            public int ImpportId { get; set; }
            public int[] AllowedComponents { get; set; }
            public int[] DeniedComponents { get; set; }
            public int[] AllowedDoorGroups { get; set; }
            public int[] AssignedMedia { get; set; }
        }
    }
}
