/*
 * Keeps one task that all waiters share. After Set the task stays completed until Reset swaps in a
 * fresh, pending one.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalleTec.Utility.Async
{
    public class AsyncManualResetEvent : IAsyncManualResetEvent
    {
        readonly TaskCreationOptions _options;
        volatile TaskCompletionSource<bool> _tcs;

        public AsyncManualResetEvent(TaskCreationOptions options = TaskCreationOptions.None)
        {
            _options = options;
            _tcs = new TaskCompletionSource<bool>(_options);
        }

        public Task WaitAsync() { return _tcs.Task; }

        public void Set()
        {
            _tcs.TrySetResult(true);
        }

        public void Reset()
        {
            while (true)
            {
                var tcs = this._tcs;
                // A pending task means the event is already reset. Otherwise the swap only wins if
                // no other thread replaced the source first, and the loop retries if one did.
                if (!tcs.Task.IsCompleted ||
                    Interlocked.CompareExchange(ref this._tcs, new TaskCompletionSource<bool>(_options), tcs) == tcs)
                    return;
            }
        }
    }
}
