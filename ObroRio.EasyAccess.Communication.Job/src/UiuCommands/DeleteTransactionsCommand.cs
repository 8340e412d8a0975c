namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Deletes the transactions of a lock after they were read.
    /// </summary>
    public class DeleteTransactionsCommand : UiuCommand
    {
        public DeleteTransactionsCommand(int cylinderCode) : base(UiuCommandCodes.DeleteTransactions)
        {
            Writer.Write(cylinderCode, 32);
        }
    }
}
