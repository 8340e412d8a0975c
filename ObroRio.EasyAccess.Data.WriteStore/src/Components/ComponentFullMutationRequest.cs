/*
 * Job modification request for a full component mutation; it adds no members to
 * JobModificationRequestBase and only passes on the locking plan, user name and modifications.
 */
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.WriteStore.Common;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Components {
    public class ComponentFullMutationRequest : JobModificationRequestBase {
        public ComponentFullMutationRequest(
            int lockingplanId,
            string username,
            IEnumerable<IJobModification> modifications
        ) : base(lockingplanId, username, modifications) {

        }
    }
}
