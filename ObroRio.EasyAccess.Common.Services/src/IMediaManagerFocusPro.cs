namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// The media manager of FocusPro locking plans (<see cref="Media.MediaManagerFocusPro"/>).
    /// </summary>
    public interface IMediaManagerFocusPro : IMediaManager
    {
    }
}
