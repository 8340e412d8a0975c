/*
 * Async wait that completes once Set signals the event.
 */
using System.Threading.Tasks;

namespace GalleTec.Utility.Async
{
    public interface IAsyncResetEvent
    {
        Task WaitAsync();

        void Set();
    }
}
