using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.WriteStore.Common;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Media
{
    /// <summary>
    /// Carries a full medium rewrite as job modifications; it adds no state beyond the base request.
    /// </summary>
    public class MediaFullMutationRequest : JobModificationRequestBase
    {
        public MediaFullMutationRequest(int lockingplanId, string username, IEnumerable<IJobModification> modifications)
            : base(lockingplanId, username, modifications)
        {
        }
    }
}
