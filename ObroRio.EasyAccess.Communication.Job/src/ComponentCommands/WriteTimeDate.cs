using System;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Sets the clock of the component to the current time: second, minute, hour, day, month,
    /// year since 2000 and day of the week (Monday 1 to Sunday 7). A medium would carry a stale
    /// time, so it is sent live only.
    /// </summary>
    public class WriteTimeDate : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteTimeDate;

        public WriteTimeDate() : this(DateTime.Now)
        {
        }

        public WriteTimeDate(DateTime time) : base(false)
        {
            Writer.Write(time.Second, 8);
            Writer.Write(time.Minute, 8);
            Writer.Write(time.Hour, 8);
            Writer.Write(time.Day, 8);
            Writer.Write(time.Month, 8);
            Writer.Write(time.Year - 2000, 8);
            Writer.Write(time.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)time.DayOfWeek, 8);
        }
    }
}
