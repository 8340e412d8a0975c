using System;
using System.Threading;

namespace GalleTec.Utility.Core.Async
{
    /// <summary>
    /// An IAsyncResult completed by hand with a value or an exception; Value blocks until then and
    /// rethrows a stored exception.
    /// </summary>
    public class SimpleAsyncResult<T> : IAsyncResult
    {
        private readonly AsyncCallback callback;
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        private int completed;
        private T value;
        private Exception exception;

        public SimpleAsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            AsyncState = state;
        }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle => waitHandle;

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted => completed != 0;

        public T Value
        {
            get
            {
                waitHandle.WaitOne();
                // Every read after a failure rethrows the same exception object.
                if (exception != null) throw exception;
                return value;
            }
        }

        /// <summary>
        /// Completing twice throws here, while TryCompleteException returns false instead. An error
        /// that arrives after a result is ignored.
        /// </summary>
        public void Complete(T result, bool completedSynchronously)
        {
            if (!TryComplete(() => value = result, completedSynchronously))
            {
                throw new InvalidOperationException("The operation is already complete.");
            }
        }

        public bool TryCompleteException(Exception error, bool completedSynchronously)
        {
            return TryComplete(() => exception = error, completedSynchronously);
        }

        private bool TryComplete(Action store, bool completedSynchronously)
        {
            // The exchange lets exactly one caller through even when several race. The others
            // return false without touching the stored value.
            if (Interlocked.Exchange(ref completed, 1) != 0) return false;
            // The value is stored and the event set before the callback runs, so the callback can
            // read Value without blocking.
            store();
            CompletedSynchronously = completedSynchronously;
            waitHandle.Set();
            callback?.Invoke(this);
            return true;
        }
    }
}
