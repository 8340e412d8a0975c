/*
 * Grants exclusive access to async callers by building on an auto-reset event. The constructor
 * stores one signal and LockAsync takes it. Disposing the returned Releaser puts the signal back
 * for the next waiter.
 */
using System;
using System.Threading.Tasks;

namespace GalleTec.Utility.Async
{
    public class AsyncLock
    {
        readonly AsyncAutoResetEvent _autoResetEvent;

        public AsyncLock(TaskCreationOptions options = TaskCreationOptions.None)
        {
            _autoResetEvent = new AsyncAutoResetEvent(options: options);
            _autoResetEvent.Set();
        }

        public async Task<Releaser> LockAsync()
        {
            await _autoResetEvent.WaitAsync();
            return new Releaser(this);
        }

        public struct Releaser : IDisposable
        {
            readonly AsyncLock _toRelease;

            internal Releaser(AsyncLock toRelease)
            {
                _toRelease = toRelease;
            }

            public void Dispose()
            {
                // A default Releaser holds no lock, so disposing it does nothing.
                _toRelease?._autoResetEvent.Set();
            }
        }
    }
}
