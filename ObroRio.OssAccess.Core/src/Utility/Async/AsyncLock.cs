/*
 * Asynchronous mutual exclusion built on a SemaphoreSlim with one slot. LockAsync and TryLockAsync
 * each return a new releaser whose HasLock shows whether the slot was taken. Disposing that
 * releaser returns the slot only when HasLock is true, so callers must dispose the result to
 * release the lock. Disposing the AsyncLock itself disposes the semaphore.
 */
using System.Diagnostics.CodeAnalysis;

namespace ObroRio.OssAccess.Core.Utility.Async;

public sealed class AsyncLock : IDisposable
{
    /// <summary>
    /// An initial and maximum count of 1 allows one holder at a time; a Release beyond that count
    /// throws SemaphoreFullException.
    /// </summary>
    private readonly SemaphoreSlim          semaphore = new(1, 1);

    public void Dispose()
    {
        semaphore.Dispose();
    }

    public Task<IAsyncLockResult> LockAsync()
    {
        try
        {
            // ExecuteSynchronously runs the continuation on the thread that completes the wait,
            // and TaskScheduler.Default keeps it off any captured context.
            return semaphore.WaitAsync()
                            .ContinueWith(delegate(Task _, object state)
                                          {
                                              var returnObject = (BooleanReleaser)state;
                                              returnObject.HasLock = true;
                                              return (IAsyncLockResult) returnObject;
                                          },
                                          new BooleanReleaser(this),
                                          CancellationToken.None,
                                          TaskContinuationOptions.ExecuteSynchronously,
                                          TaskScheduler.Default);
        }
        catch (ObjectDisposedException) { }

        // Reached only when WaitAsync throws ObjectDisposedException because the lock was
        // disposed; the caller then gets null.
        return null;
    }

    /// <summary>
    /// A timeout of -1 waits indefinitely. A timeout of 500 waits half a second and yields a result
    /// with HasLock false if the slot is still taken.
    /// </summary>
    public Task<IAsyncLockResult> TryLockAsync(int timeout = -1)
    {
        try
        {
            return semaphore.WaitAsync(timeout)
                            .ContinueWith(delegate(Task<bool> task, object state)
                                          {
                                              var returnObject = (BooleanReleaser)state;
                                              returnObject.HasLock = task.Result;
                                              return (IAsyncLockResult) returnObject;
                                          },
                                          new BooleanReleaser(this),
                                          CancellationToken.None,
                                          TaskContinuationOptions.ExecuteSynchronously,
                                          TaskScheduler.Default);
        }
        catch (ObjectDisposedException) { }

        return null;
    }

    [SuppressMessage("Style", "IDE1006:Naming Styles")]
    private sealed class BooleanReleaser : IAsyncLockResult
    {
        private readonly AsyncLock toRelease;

        internal BooleanReleaser(AsyncLock toRelease)
        {
            this.toRelease = toRelease;
        }

        public bool HasLock { get; set; }

        public void Dispose()
        {
            if (HasLock)
                try
                {
                    toRelease.semaphore.Release();
                }
                catch (ObjectDisposedException) { }

            // Clearing HasLock makes a second Dispose a no-op, so one acquisition releases the
            // semaphore only once.
            HasLock = false;
        }
    }
}
