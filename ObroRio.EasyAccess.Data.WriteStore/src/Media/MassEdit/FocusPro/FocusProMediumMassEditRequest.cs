/*
 * A FocusPro-typed mass-edit request that adds nothing to the base and passes the locking plan id,
 * user name and modified entity packages straight through.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro
{
    public class FocusProMediumMassEditRequest : MediumMassEditRequest
    {
        public FocusProMediumMassEditRequest(int lockingPlanId, string userName, IEnumerable<IEntityModificationsPackage> modifiedEntities)
            : base(lockingPlanId, userName, modifiedEntities)
        {
        }
    }
}
