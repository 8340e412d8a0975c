using System;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision
{
    /// <summary>
    /// Enters one holiday (day, month) into the holiday list of a Vision component.
    /// </summary>
    public class WriteSingleHoliday : ComponentCommand
    {
        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteSingleHoliday;

        public WriteSingleHoliday(DateTime date) : base(true)
        {
            Writer.Write(date.Day, 8);
            Writer.Write(date.Month, 8);
        }
    }
}
