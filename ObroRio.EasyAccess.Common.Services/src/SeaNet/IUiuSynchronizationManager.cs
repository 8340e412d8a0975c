namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    /// <summary>
    /// Plans and records the synchronization of the UIU devices (<see cref="UiuSynchronizationManager"/>).
    /// </summary>
    public interface IUiuSynchronizationManager : ISynchronizationManager
    {
    }
}
