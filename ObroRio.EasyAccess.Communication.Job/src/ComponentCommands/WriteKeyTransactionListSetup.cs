namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Sets whether the component writes its transactions onto the medium.
    /// </summary>
    public class WriteKeyTransactionListSetup : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteKeyTransactionListSetup;

        public WriteKeyTransactionListSetup(bool writeTransactionsOnMedium) : base(true)
        {
            Writer.Write(writeTransactionsOnMedium);
        }
    }
}
