namespace GalleTec.Utility.Async
{
    /// <summary>
    /// Set completes only one waiting or future call of WaitAsync.
    /// </summary>
    public interface IAsyncAutoResetEvent : IAsyncResetEvent
    {
    }
}
