namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons
{
    /// <summary>
    /// The synchronization cron of the UIU devices (<see cref="UiuSynchronizationCron"/>).
    /// </summary>
    public interface IUiuSynchronizationCron : ISynchronizationCron
    {
    }
}
