/*
 * Reports a request's progress as Done out of Total. Both values are stored as given, with no
 * range checks.
 */
using System;
namespace ObroRio.EasyAccess.Data.WriteStore.Reporting
{
    public class ProgressEvent
    {
        public Guid RequestId { get; private set; }
        public Int32 Done { get; private set; }
        public Int32 Total { get; private set; }

        public ProgressEvent( Guid requestId, Int32 done, Int32 total )
        {
            RequestId = requestId;
            Done = done;
            Total = total;
        }
    }
}
