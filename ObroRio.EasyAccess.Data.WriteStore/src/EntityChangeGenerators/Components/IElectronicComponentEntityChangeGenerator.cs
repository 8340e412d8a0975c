/*
 * Contract for turning the modifications of one electronic component package into entity change
 * records for a locking plan.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components
{
  using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
  using ObroRio.EasyAccess.Data.Model.Jobs;
  using ObroRio.EasyAccess.Data.WriteStore.Modifications;
  using System;
  using System.Collections.Generic;

  public interface IElectronicComponentEntityChangeGenerator
  {
    /// <summary>
    /// No change group id is passed in here; the cache supplies one per ChangeType, whereas
    /// IUnitOfWorkEntityChangeCreator takes a single id.
    /// </summary>
    IEnumerable<EntityChange> GenerateChanges(
      IElectronicComponentsMassEditUnitOfWork unitOfWork,
      IEntityModificationsPackage modificationPackage,
      IChangeGroupIdCache changeGroupIdCache,
      int lockingPlanId,
      string loginName,
      DateTime timeStamp);
  }
}
