using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    /// <summary>
    /// Lists the electronic components whose open jobs are dropped and whose job numbers start over.
    /// </summary>
    public class ResetComponentJobNumbersRequest : ResetJobNumbersRequest
    {
        public ResetComponentJobNumbersRequest(int lockingplanId, IEnumerable<int> componentIds)
            : base(lockingplanId, componentIds)
        {
        }
    }
}
