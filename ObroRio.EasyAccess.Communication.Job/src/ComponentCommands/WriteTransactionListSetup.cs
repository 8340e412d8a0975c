namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Configures the transaction list of the component.
    /// </summary>
    public class WriteTransactionListSetup : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteTransactionListSetup;

        /// <param name="enabled">Whether the list is limited to <paramref name="size"/>.</param>
        /// <param name="overwrite">Whether the oldest entries are overwritten.</param>
        /// <param name="size">The number of entries.</param>
        public WriteTransactionListSetup(bool enabled, bool overwrite, int size) : base(true)
        {
            Writer.Write(enabled);
            Writer.Write(overwrite);
            Writer.Write(size, 16);
        }
    }
}
