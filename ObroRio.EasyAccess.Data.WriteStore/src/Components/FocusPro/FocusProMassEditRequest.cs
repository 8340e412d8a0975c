using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro
{
    /// <summary>
    /// Adds nothing to the base request; the separate type lets the FocusPro handler be selected by
    /// request type.
    /// </summary>
    public class FocusProMassEditRequest : ComponentMassEditRequest
    {
        public FocusProMassEditRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
            : base(lockingplanId, username, modifiedEntities)
        {
        }
    }
}
