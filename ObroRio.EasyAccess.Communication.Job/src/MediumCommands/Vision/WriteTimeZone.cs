using System;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Writes one day record of the medium time zones, or the start (selector 9) or end date
    /// (selector 10) of a Vision medium: active flag, day, month, year since 2000.
    /// </summary>
    public class WriteTimeZone : VisionMediumCommand
    {
        public WriteTimeZone(VisionTimeZoneRecord record) : base(VisionMediumCommandCode.WriteTimeZone)
        {
            Writer.Write(record.GetData());
        }

        public WriteTimeZone(bool isStartDate, ActivableDate date) : base(VisionMediumCommandCode.WriteTimeZone)
        {
            DateTime value = date?.Date ?? new DateTime(2000, 1, 1);
            Writer.Write(isStartDate ? 9 : 10, 8);
            Writer.Write(date != null && date.IsActive == true && date.Date.HasValue);
            Writer.Write(value.Day, 8);
            Writer.Write(value.Month, 8);
            Writer.Write(value.Year - 2000, 8);
        }
    }
}
