/*
 * Imports rights lists, each mapping a cylinder code to medium codes, by linking those media to
 * access profiles of the current locking plan. Execute reads the lists with a serializer chosen by
 * the plan's philosophy and caches the plan's media and component access profiles. It then
 * bulk-inserts the assignment rows for each list. ExecuteNachImport reads the same element again,
 * but only for components recorded as new in shared data, and adds matching media to each new
 * profile batch by batch. Both methods report begin, each failure and the final counts to the
 * register.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;
    using Data.DataLayer.UnitOfWorks.Imports;
    using Registers;
    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using Operations.Import.Common;
    using Serializers.Components.StandardFocus;

    public class RightListOperation : ImportOperation
    {
        public RightListOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Batch size handed to GenerateBatches when ExecuteNachImport looks up medium codes.
        /// </summary>
        private const short RightListBatchCapacity = 20;

        public override void Execute(XElement element)
        {
            var ph = this.ServiceProvider.LockingPlanInfo;

            this.Register.OnBegin();

            var data = this.ServiceProvider
                .SerializerFactory
                .Resolve<IRightsListXmlSerializer>(ph.Philosophy)
                .ReadComponentAccessProfiles(element)
                .ToArray();

            // With no lists, OnEnd is still called with the current counters, so every OnBegin is
            // paired with an end.
            if (!data.Any())
            {
                this.Register.OnEnd(this.Counter, this.FailedCounter);
                return;
            }

            // Both caches are filled in one short-lived unit of work, so the loop over lists below
            // runs no lookup queries.
            MediumTemp[] mediaCache;
            ComponentAccessProfile[] componentAccessProfileCache;
            using (var u = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                mediaCache = u.Context.ElectronicMedia
                    .Where(m => m.LockingplanId == this.LockingPlanId)
                    .Select(m => new MediumTemp { Id = m.Id, MediumCode = m.MediumCode })
                    .ToArray();
                componentAccessProfileCache = u.Context.ElectronicComponents
                    .Where(ec => ec.LockingplanId == this.LockingPlanId)
                    .Select(ec => new { ec.CylinderCode, AccessProfile = ec.AllowedAccessProfiles.FirstOrDefault(ap => ap.OwnerTypeId == 2) })
                    .Select(e => new ComponentAccessProfile { CylinderCode = e.CylinderCode, AccessProfileId = e.AccessProfile.Id })
                    .ToArray();
            }

            foreach (var rightList in data)
            {
                // Each list gets its own unit of work, so a failing list leaves lists already
                // saved in place.
                using (var uow = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    try
                    {
                        // Single throws when no cached component, or more than one, carries the
                        // cylinder code; the catch then counts the whole list as failed. Codes
                        // missing from the media cache are skipped, yet Counter still adds the
                        // full MediaCodes length.
                        var accessProfileId = componentAccessProfileCache.Single(e => e.CylinderCode == rightList.CylinderCode).AccessProfileId;
                        var entries = mediaCache.Where(m => rightList.MediaCodes.Contains(m.MediumCode)).Select(m => new Data.Model.Import.AccessProfileAssignedMedium { AccessProfileId = accessProfileId, MediumId = m.Id }).ToList();
                        uow.BulkInsert(entries);
                        uow.SaveChanges();
                        this.Counter += rightList.MediaCodes.Length;
                    }
                    catch (Exception exc)
                    {
                        this.Register.OnFailure(exc);
                        this.FailedCounter += rightList.MediaCodes.Length;
                        continue;
                    }
                }
            }

            this.Register.OnEnd(this.Counter, this.FailedCounter);
        }

        public override void ExecuteNachImport(XElement element)
        {
            // Item1 is matched against cylinder codes of the imported lists, and Item2 is the
            // access profile id loaded below.
            var newScAndAps = this.ServiceProvider.SharedData.GetNewComponentIds();
            if (!newScAndAps.Any())
            {
                return;
            }
            var successCounter = 0;
            var failedCounter = 0;

            this.Register.OnBegin();
            var lockingPlan = this.ServiceProvider.LockingPlanInfo;
            var imports = this.ServiceProvider
                .SerializerFactory
                .Resolve<IRightsListXmlSerializer>(lockingPlan.Philosophy)
                .ReadComponentAccessProfiles(element)
                .ToDictionary(d => d.CylinderCode, d => d.MediaCodes);

            foreach (var newScAndAp in newScAndAps)
            {
                if (!imports.TryGetValue(newScAndAp.Item1, out var mediaCodes))
                {
                    continue;
                }

                // One unit of work per new component; the loaded profile stays tracked across all
                // of its batches.
                using var u = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork();
                var accessProfile = u.Context
                    .AccessProfiles
                    .Include(a => a.AssignedMedia)
                    .SingleOrDefault(a => a.Id == newScAndAp.Item2);

                if (accessProfile is null)
                {
                    continue;
                }

                var batches = mediaCodes.GenerateBatches(RightListBatchCapacity);
                foreach (var mediaCodesBatch in batches)
                {
                    List<Data.Model.Media.StandardUseElectronicMedium> media = u.Context.Media
                        .OfType<Data.Model.Media.StandardUseElectronicMedium>()
                        .Where(m => m.LockingplanId == lockingPlan.Id && mediaCodesBatch.Contains(m.MediumCode))
                        .ToList();

                    // A batch whose codes match no medium changes neither counter.
                    if (!media.Any())
                    {
                        continue;
                    }

                    // Only media not yet assigned are added, so media already linked are not added
                    // again. The added list is kept so it can be undone.
                    var added = media.Where(m => !accessProfile.AssignedMedia.Contains(m)).ToList();
                    added.ForEach(accessProfile.AssignedMedia.Add);
                    try
                    {
                        u.SaveChanges();
                        // Counters grow by the number of codes in the batch, not by the number of
                        // media found or added.
                        successCounter += mediaCodesBatch.Count;
                    }
                    catch (Exception exc)
                    {
                        this.Register.OnFailure(exc);
                        failedCounter += mediaCodesBatch.Count;
                        // After a failed save the just-added media are removed from the tracked
                        // collection, so the next batch's save does not send them again.
                        added.ForEach(m => accessProfile.AssignedMedia.Remove(m));
                    }
                }
            }

            this.Register.OnEnd(successCounter, failedCounter);
        }

        /// <summary>
        /// Minimal projection of a medium, holding only its id and code, used for Execute's media
        /// cache.
        /// </summary>
        private class MediumTemp
        {
            public int Id { get; set; }

            public int MediumCode { get; set; }
        }

        /// <summary>
        /// Pairs a cylinder code with the id of its component's access profile, used to resolve the
        /// target profile of each list.
        /// </summary>
        private class ComponentAccessProfile
        {
            public int CylinderCode { get; set; }

            public int AccessProfileId { get; set; }
        }
    }
}
