/*
 * Hands out one-shot signals to async waiters in arrival order. A lock on the wait queue guards
 * both the queue and the flag. Set completes the oldest pending task, or stores one signal that
 * the next WaitAsync takes at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalleTec.Utility.Async
{
    public class AsyncAutoResetEvent : IAsyncAutoResetEvent
    {
        readonly Queue<TaskCompletionSource<bool>> _waits =
            new Queue<TaskCompletionSource<bool>>();
        readonly TaskCreationOptions _options;
        /// <summary>
        /// Holds at most one signal. Two Sets with no waiters, then two WaitAsync calls, complete
        /// the first call and leave the second pending.
        /// </summary>
        bool _signaled;

        public AsyncAutoResetEvent(TaskCreationOptions options = TaskCreationOptions.None)
        {
            _options = options;
        }

        public Task WaitAsync()
        {
            lock (_waits)
            {
                if (_signaled)
                {
                    _signaled = false;
                    return Completed;
                }
                else
                {
                    var tcs = new TaskCompletionSource<bool>(_options);
                    _waits.Enqueue(tcs);
                    return tcs.Task;
                }
            }
        }

        public void Set()
        {
            TaskCompletionSource<bool> toRelease = null;

            lock (_waits)
            {
                if (_waits.Count > 0)
                    toRelease = _waits.Dequeue();
                else if (!_signaled)
                    _signaled = true;
            }

            // The task is completed outside the lock, so continuations that run inline cannot run
            // while the lock is held.
            toRelease?.SetResult(true);
        }


        static readonly Task Completed =
            Task.FromResult(true);
    }
}
