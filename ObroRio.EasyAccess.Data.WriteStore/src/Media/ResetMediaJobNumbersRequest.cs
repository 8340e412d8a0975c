using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Media
{
    /// <summary>
    /// Lists the electronic media whose open jobs are dropped and whose job numbers start over.
    /// </summary>
    public class ResetMediaJobNumbersRequest : ResetJobNumbersRequest
    {
        public ResetMediaJobNumbersRequest(int lockingplanId, IEnumerable<int> mediaIds)
            : base(lockingplanId, mediaIds)
        {
        }
    }
}
