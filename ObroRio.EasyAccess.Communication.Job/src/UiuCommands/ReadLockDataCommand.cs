namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Reads the lock data of a lock; the answer is a <see cref="CommandResponses.Uiu.ReadLockDataResponse"/>.
    /// </summary>
    public class ReadLockDataCommand : UiuCommand
    {
        public ReadLockDataCommand(int cylinderCode) : base(UiuCommandCodes.ReadLockData)
        {
            Writer.Write(cylinderCode, 32);
        }
    }
}
