using System;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision;
using ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands
{
    /// <summary>
    /// Writes the freepass time zones and the freepass start and end date of a component. Vision
    /// components take one day record or date per command (selector 1-8 days, 9 start, 10 end);
    /// FocusPro components take a sub-function first: 0 time zone, 1 date, 2 clear.
    /// </summary>
    public class WriteFreepassTimeZone : ComponentCommand
    {
        private const int VisionStartDate = 9;
        private const int VisionEndDate = 10;

        /// <inheritdoc />
        public override byte OpCode => (byte)ComponentCommandCodes.WriteFreepassTimeZone;

        /// <summary>
        /// Clears the FocusPro freepass time zones.
        /// </summary>
        public WriteFreepassTimeZone() : base(true)
        {
            Writer.Write(0x02, 8);
            Writer.Write(0, 8);
        }

        /// <summary>
        /// Writes one Vision day record.
        /// </summary>
        public WriteFreepassTimeZone(VisionTimeZoneRecord record) : base(true)
        {
            Writer.Write(record.GetData());
        }

        /// <summary>
        /// Writes FocusPro time zone record number <paramref name="index"/>.
        /// </summary>
        public WriteFreepassTimeZone(int index, TimeZoneRecord record) : base(true)
        {
            Writer.Write(0x00, 8);
            Writer.Write(index, 8);
            Writer.Write(record.GetData());
        }

        /// <summary>
        /// Writes the freepass start date (<paramref name="isStartDate"/>) or end date.
        /// </summary>
        public WriteFreepassTimeZone(bool isStartDate, ActivableDate date, Philosophy philosophy) : base(true)
        {
            bool active = date != null && date.IsActive == true && date.Date.HasValue;
            DateTime value = date?.Date ?? new DateTime(2000, 1, 1);
            if (philosophy == Philosophy.FocusPro)
            {
                Writer.Write(0x01, 8);
                Writer.Write(isStartDate ? 0 : 1, 8);
                Writer.Write(value.Day, 5);
                Writer.Write(value.Month, 4);
                Writer.Write(value.Year - 2000, 6);
                Writer.Write(active, 1);
            }
            else
            {
                Writer.Write(isStartDate ? VisionStartDate : VisionEndDate, 8);
                Writer.Write(active);
                Writer.Write(value.Day, 8);
                Writer.Write(value.Month, 8);
                Writer.Write(value.Year - 2000, 8);
            }
        }
    }
}
