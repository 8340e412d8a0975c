using System;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Writes the lock data of a component in the layout
    /// <see cref="CommandResponses.Uiu.ReadLockDataResponse"/> reads: codes, model, firmware,
    /// medium list size, transaction list setup, the current clock (hour, minute, second, day,
    /// month, year, weekday), the holidays (12 months of
    /// 4 bytes, one bit a day, a cleared bit marks a holiday) and the summer time.
    /// </summary>
    public class WriteLockDataCommand : UiuCommand
    {
        /// <param name="component">The component.</param>
        /// <param name="companyCode">The company code of the locking plan.</param>
        /// <param name="systemCode">The system code.</param>
        /// <param name="philosophy">The philosophy of the locking plan.</param>
        public WriteLockDataCommand(ElectronicComponent component, int companyCode, int systemCode, Philosophy philosophy)
            : this(component, companyCode, systemCode, philosophy, DateTime.Now)
        {
        }

        public WriteLockDataCommand(ElectronicComponent component, int companyCode, int systemCode, Philosophy philosophy, DateTime now)
            : base(UiuCommandCodes.WriteLockData)
        {
            Philosophy = philosophy;
            bool limited = component.TransactionLimit.HasValue && component.TransactionLimit.Value > 0;

            Writer.Write(companyCode, 16);
            Writer.Write(systemCode, 8);
            Writer.Write(component.CylinderCode, 32);
            Writer.Write(component.ModelId, 8);
            Writer.Write(component.SwVersion, 7, '\0');
            Writer.Write(component.KeyCodeMax, 32);

            Writer.Write(limited);
            Writer.Write(true);
            Writer.Write(limited ? component.TransactionLimit.Value : 1, 16);
            Writer.Write(0, 8);

            Writer.Write(now.Hour, 8);
            Writer.Write(now.Minute, 8);
            Writer.Write(now.Second, 8);
            Writer.Write(now.Day, 8);
            Writer.Write(now.Month, 8);
            Writer.Write(now.Year - 2000, 8);
            Writer.Write(now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek, 8);
            Writer.Write(true);

            Writer.Write(GetHolidayList(component));

            Writer.Write(component.SummerTime);
            Writer.Write(component.SummerTimeStart?.Day ?? 0, 8);
            Writer.Write(component.SummerTimeStart?.Month ?? 0, 8);
            Writer.Write(component.SummerTimeEnd?.Day ?? 0, 8);
            Writer.Write(component.SummerTimeEnd?.Month ?? 0, 8);
        }

        /// <summary>
        /// The philosophy of the locking plan.
        /// </summary>
        public Philosophy Philosophy { get; }

        private static byte[] GetHolidayList(ElectronicComponent component)
        {
            var list = new byte[48];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = 0xFF;
            }

            if (component.CalendarId.HasValue && component.Calendar?.Details != null)
            {
                foreach (CalendarDetail holiday in component.Calendar.Details)
                {
                    int bit = holiday.Date.Day - 1;
                    int index = (holiday.Date.Month - 1) * 4 + bit / 8;
                    list[index] &= (byte)~(1 << (bit % 8));
                }
            }

            return list;
        }
    }
}
