/*
 * Contract for producing the entity change records for one entity and one modification within a
 * media mass-edit unit of work.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators
{
  using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
  using ObroRio.EasyAccess.Data.Model.Jobs;
  using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
  using ObroRio.EasyAccess.Data.WriteStore.Modifications;
  using System;
  using System.Collections.Generic;

  public interface IUnitOfWorkEntityChangeCreator
  {
    /// <summary>
    /// The caller fixes the change type and the change group id for the whole call.
    /// </summary>
    IEnumerable<EntityChange> CreateEntityChanges(
      IMassEditUnitOfWork unitOfWork,
      int lockingPlanId,
      int entityId,
      string loginName,
      DateTime timeStamp,
      ChangeType changeType,
      Guid changeGroupId,
      IEntityModification entityModification);
  }
}
