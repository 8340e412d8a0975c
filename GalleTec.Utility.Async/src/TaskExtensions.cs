using System;
using System.Threading.Tasks;

namespace GalleTec.Utility.Async
{
    public static class TaskExtensions
    {
        /// <summary>
        /// The original task keeps running after a timeout; the delay is not cancelled when the
        /// task finishes first.
        /// </summary>
        public static async Task WithTimeoutAsync(this Task task, TimeSpan duration)
        {
            var delay = Task.Delay(duration);
            if (await Task.WhenAny(task, delay) == delay)
                throw new TimeoutException("Operation didn't complete in the expected timeout");

            await task; //the task will be completed at this point so the await will execute synchronously
        }
        
        public static async Task<T> WithTimeoutAsync<T>(this Task<T> task, TimeSpan duration)
        {
            // Awaiting the task afterwards yields its result or rethrows its fault.
            await WithTimeoutAsync((Task)task, duration);
            return await task; //the task will be completed at this point so the await will execute synchronously
        }
    }
}
