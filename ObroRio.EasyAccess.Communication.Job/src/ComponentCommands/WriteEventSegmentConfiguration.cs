namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Configures which events the component writes into the event segment of a medium.
    /// </summary>
    public class WriteEventSegmentConfiguration : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteEventSegmentConfiguration;

        public WriteEventSegmentConfiguration(bool logTransactions, bool logBatteryStatus, bool allowAccessOnError, int transactionsCount, int batteryStatusCount)
            : base(true)
        {
            Writer.Write(logTransactions);
            Writer.Write(logBatteryStatus);
            Writer.Write(allowAccessOnError);
            Writer.Write(transactionsCount, 8);
            Writer.Write(batteryStatusCount, 8);
        }
    }
}
