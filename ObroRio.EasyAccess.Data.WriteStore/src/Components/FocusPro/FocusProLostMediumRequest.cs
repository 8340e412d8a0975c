using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro
{
    /// <summary>
    /// Mass edit request that also names the medium reported as lost. ModifiedEntities lists the
    /// components that are to deny it.
    /// </summary>
    public class FocusProLostMediumRequest : ComponentMassEditRequest
    {
        public int LostMediumId { get; private set; }

        public FocusProLostMediumRequest(int lockingplanId, string username, int lostMediumId, IEnumerable<IEntityModificationsPackage> modifiedEntities)
            : base(lockingplanId, username, modifiedEntities)
        {
            LostMediumId = lostMediumId;
        }
    }
}
