namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Switches the summer time change of the component, optionally for one year only.
    /// </summary>
    public class WriteSummerTimeStatus : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteSummerTimeStatus;

        public WriteSummerTimeStatus(bool summerTime) : base(true)
        {
            Writer.Write(summerTime);
        }

        /// <param name="summerTime">Whether summer time applies.</param>
        /// <param name="year">The year the setting is for.</param>
        public WriteSummerTimeStatus(bool summerTime, int year) : this(summerTime)
        {
            Writer.Write(year % 100, 8);
        }
    }
}
