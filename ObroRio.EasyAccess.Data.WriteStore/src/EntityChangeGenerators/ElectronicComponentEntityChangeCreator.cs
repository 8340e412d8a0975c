/*
 * Single-change creator for scalar component settings; SetEntityId stores the entity id in
 * ElectronicComponentId as well as EntityId, which links the changes back to their component.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators
{
  public class ElectronicComponentEntityChangeCreator : AbstractEntityChangeCreator
  {
    
    #region Overrides of BaseEntityChangeCreator

    internal override void SetEntityId(EntityChange change, int entityId)
    {
            change.ElectronicComponentId = entityId;
    }

        #endregion
 }
}
