using System;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision
{
    /// <summary>
    /// Enters a run of holidays (start day and month, end day and month) into the holiday list
    /// of a Vision component.
    /// </summary>
    public class WriteHolidayList : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteHolidayList;

        public WriteHolidayList(DateTime from, DateTime to) : base(true)
        {
            Writer.Write(from.Day, 8);
            Writer.Write(from.Month, 8);
            Writer.Write(to.Day, 8);
            Writer.Write(to.Month, 8);
        }
    }
}
