/*
 * Adds Reset, which makes a set event pending again.
 */
namespace GalleTec.Utility.Async
{
    public interface IAsyncManualResetEvent : IAsyncResetEvent
    {
        void Reset();
    }
}
