/*
 * Reads the plan's media elements in batches of 100 and adds each new medium with its designation
 * and management status, saving each batch in its own unit of work. The SeaIds already stored for
 * the plan are read once up front in a separate unit of work. A medium whose SeaId is among them
 * is warned about and counted as failed. Counter grows by a batch's added media only once that
 * batch's save succeeds.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.FocusPro
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;

    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;

    /// <summary>
    /// Imports the media of a Focus Pro plan. Their access profiles are a step of their own
    /// (rights list), so a medium is added as the file holds it; media already stored under the
    /// same SeaId are skipped. The follow-up import is the one of <see cref="MediumOperationBase"/>.
    /// </summary>
    public class MediumOperation : MediumOperationBase
    {
        public MediumOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
            var lockingPlan = ServiceProvider.LockingPlanInfo;
            var mediaSerializer = ServiceProvider.SerializerFactory.Resolve<IMediumXmlSerializer>(lockingPlan.Philosophy);
            var designations = GetDesignationsForMediaSerializer(mediaSerializer, lockingPlan.Id);
            HashSet<int> storedSeaIds;
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // The set is filled before the batches run, so media added by earlier batches of
                // this run are not in it.
                storedSeaIds = new HashSet<int>(uow.Context.Media.AsNoTracking()
                    .Where(m => m.LockingplanId == lockingPlan.Id && m.SeaId.HasValue)
                    .Select(m => m.SeaId.Value));
            }

            // Each batch has its own unit of work, so a failed save drops only that batch.
            foreach (var elements in element.Elements(mediaSerializer.ElementName).GenerateBatches(100))
            {
                using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    var added = 0;
                    foreach (var mediumElement in elements)
                    {
                        try
                        {
                            var medium = mediaSerializer.ReadEntity(mediumElement);
                            medium.LockingplanId = lockingPlan.Id;
                            medium.DesignationId = designations[mediaSerializer.GetDesignationSeaId(mediumElement)];
                            // A medium without a SeaId is never treated as a duplicate.
                            if (medium.SeaId != null && storedSeaIds.Contains(medium.SeaId.Value))
                            {
                                Register.Warn("Medium with SeaId:{0} already exists.", medium.SeaId);
                                FailedCounter++;
                                continue;
                            }

                            // The management status is set before the medium is marked as added,
                            // so it is part of the batch's save.
                            SetMediumManagementStatus(medium);
                            uow.SetEntityState(medium, EntityState.Added);
                            added++;
                        }
                        catch (Exception ex)
                        {
                            Register.OnFailure(ex);
                            FailedCounter++;
                        }
                    }

                    try
                    {
                        // If the save throws, all media added in the batch count as failed; e.g. a
                        // batch of 100 with 3 duplicates gives added 97, and a failed save then
                        // adds another 97 to FailedCounter.
                        uow.SaveChanges();
                        Counter += added;
                    }
                    catch (Exception ex)
                    {
                        Register.OnFailure(ex);
                        FailedCounter += added;
                    }
                }
            }
        }
    }
}
