namespace ObroRio.EasyAccess.Common.Services.SeaNet
{
    /// <summary>
    /// Plans and records the synchronization of the VNT devices (<see cref="VntSynchronizationManager"/>).
    /// </summary>
    public interface IVntSynchronizationManager : ISynchronizationManager
    {
    }
}
