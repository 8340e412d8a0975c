/*
 * Wraps a task completion source so that each result, exception or cancellation is applied from a
 * thread pool work item rather than on the caller's thread. Continuations that run synchronously
 * therefore run on the pool thread, not the caller's. Each method returns before the task
 * completes, and the Try results are discarded.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleTec.Utility.Async
{
    public class SafeTaskCompletionSource<T>
    {
        readonly TaskCompletionSource<T> _source;

        public SafeTaskCompletionSource()
        {
            _source = new TaskCompletionSource<T>();
        }

        public SafeTaskCompletionSource(TaskCreationOptions options)
        {
            _source = new TaskCompletionSource<T>(options);
        }

        public Task<T> Task => _source.Task;

        public void TrySetException(Exception exception)
        {
            ThreadPool.QueueUserWorkItem(s => _source.TrySetException(exception));
        }
        public void TrySetException(IEnumerable<Exception> exceptions)
        {
            ThreadPool.QueueUserWorkItem(s => _source.TrySetException(exceptions));
        }

        public void SetException(Exception exception)
        {
            // If a Set method finds the task already completed, it throws on the pool thread, not
            // to the caller.
            ThreadPool.QueueUserWorkItem(s => _source.SetException(exception));
        }
        public void SetException(IEnumerable<Exception> exceptions)
        {
            ThreadPool.QueueUserWorkItem(s => _source.SetException(exceptions));
        }

        public void TrySetResult(T result)
        {
            ThreadPool.QueueUserWorkItem(s => _source.TrySetResult(result));
        }

        public void SetResult(T result)
        {
            ThreadPool.QueueUserWorkItem(s => _source.SetResult(result));
        }

        public void TrySetCanceled()
        {
            // Two queued calls have no fixed order, so a later TrySetCanceled may still win over
            // an earlier TrySetResult.
            ThreadPool.QueueUserWorkItem(s => _source.TrySetCanceled());
        }

        public void SetCanceled()
        {
            ThreadPool.QueueUserWorkItem(s => _source.SetCanceled());
        }
    }
}
