using System;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.FocusPro
{
    /// <summary>
    /// The first block of the holiday list of a FocusPro component: up to
    /// <see cref="MaxHolidayCount"/> holidays of three bytes each (day 5 bits, month 4 bits, year
    /// since 2000 7 bits, one-off flag 1 bit, holiday type 0-3 in the remaining bits).
    /// </summary>
    public class WriteHolidayList : ComponentCommand
    {
        /// <summary>
        /// The number of holidays one command holds.
        /// </summary>
        public const int MaxHolidayCount = 50;

        private readonly ComponentCommandCodes code;
        private int count;

        /// <inheritdoc />
        public override byte OpCode => (byte)code;

        public WriteHolidayList() : this(ComponentCommandCodes.WriteHolidayList)
        {
        }

        protected WriteHolidayList(ComponentCommandCodes code) : base(true)
        {
            this.code = code;
        }

        /// <summary>
        /// Adds a holiday; a repeating holiday recurs every year.
        /// </summary>
        public void AddHoliday(CalendarDetail holiday)
        {
            if (count == MaxHolidayCount)
            {
                throw new InvalidOperationException("Maximum holiday count exceeded.");
            }

            Writer.Write(holiday.Date.Day, 5);
            Writer.Write(holiday.Date.Month, 4);
            Writer.Write(holiday.Date.Year - 2000, 7);
            Writer.Write(!holiday.RepeatYearly, 1);
            Writer.Write(holiday.HolidayTypeId - 1, 7);
            count++;
        }
    }
}
