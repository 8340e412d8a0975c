namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Reads the first page (up to 125 records) of transactions of a lock.
    /// </summary>
    public class ReadTransactionsCommand : UiuCommand
    {
        /// <param name="cylinderCode">The lock.</param>
        /// <param name="deleteAfterRead">Whether the unit deletes the records once sent.</param>
        /// <param name="port">The port the unit is reached on.</param>
        public ReadTransactionsCommand(int cylinderCode, bool deleteAfterRead, int port) : base(UiuCommandCodes.ReadTransactions)
        {
            Writer.Write(cylinderCode, 32);
            Writer.Write(deleteAfterRead);
            Writer.Write(port, 16);
        }
    }
}
