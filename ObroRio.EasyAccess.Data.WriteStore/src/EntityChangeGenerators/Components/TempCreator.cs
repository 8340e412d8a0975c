/*
 * Base for the list-type component creators: records built by BaseEntityChangeCreator get the
 * entity id copied into ElectronicComponentId, which links each change to its component.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components
{
    public class TempCreator : BaseEntityChangeCreator
    {

        #region Overrides of BaseEntityChangeCreator

        internal override void SetEntityId(EntityChange change, int entityId)
        {
            change.ElectronicComponentId = entityId;
        }

        #endregion
    }
}
