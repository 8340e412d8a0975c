namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Reads the next page of transactions of a lock.
    /// </summary>
    public class ReadTransactionsContinueCommand : UiuCommand
    {
        public ReadTransactionsContinueCommand(int cylinderCode) : base(UiuCommandCodes.ReadTransactionsContinue)
        {
            Writer.Write(cylinderCode, 32);
        }
    }
}
