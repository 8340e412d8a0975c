using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GalleTec.Utility.Async
{
    public sealed class SingleThreadSynchronizationContext : SynchronizationContext, IDisposable
    {
        private readonly BlockingCollection<Tuple<SendOrPostCallback, object>> queue =
            new BlockingCollection<Tuple<SendOrPostCallback, object>>();

        /// <summary>
        /// Add throws once the context is disposed.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(Tuple.Create(d, state));
        }
    
        /// <summary>
        /// Runs posted callbacks in order on the calling thread; blocks until Dispose marks the
        /// queue complete, then runs what is left and returns.
        /// </summary>
        public void RunOnCurrentThread()
        {
            while (queue.TryTake(out var workItem, Timeout.Infinite)){
                workItem.Item1(workItem.Item2);
            }
            queue.Dispose();
        }

        public void Dispose()
        {
            queue.CompleteAdding();
        }
    }
}
