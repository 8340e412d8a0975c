/*
 * Immutable command that names the depot to delete and the plan id that the handler passes to its
 * save.
 */
using System;

namespace ObroRio.EasyAccess.Data.WriteStore.MediaDepot
{
    /// <summary>
    /// Deletes one media depot of a locking plan.
    /// </summary>
    public class MediaDepotRequest : IRequest
    {
        public MediaDepotRequest(int mediaDepotId, int lockingplanId)
        {
            // A new Guid is made for each request, and the handler returns it in its success or
            // fail response.
            RequestId = Guid.NewGuid();
            MediaDepotId = mediaDepotId;
            LockingplanId = lockingplanId;
        }

        public Guid RequestId { get; private set; }
        public int MediaDepotId { get; private set; }
        public int LockingplanId { get; private set; }
    }
}
