namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Crons
{
    /// <summary>
    /// The synchronization cron of the VNT devices (<see cref="VntSynchronizationCron"/>).
    /// </summary>
    public interface IVntSynchronizationCron : ISynchronizationCron
    {
    }
}
