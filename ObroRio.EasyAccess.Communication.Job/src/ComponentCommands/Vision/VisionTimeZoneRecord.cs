using System;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Communication.Job.ComponentCommands.Vision
{
    /// <summary>
    /// One day of a time zone as Vision components and media store it (11 bytes): the day
    /// (Monday 1 to Sunday 7, 8 for the holidays), then two ranges, each an enabled flag and
    /// start and end as minute and hour. A forbidden zone is written with both ranges disabled.
    /// </summary>
    public class VisionTimeZoneRecord
    {
        private const int HolidaySelector = 8;

        private readonly byte[] data;

        /// <param name="dayId">The day (1 Monday to 7 Sunday, 8 to 11 the holidays).</param>
        /// <param name="zone">The time zone.</param>
        public VisionTimeZoneRecord(int dayId, TimeZone zone)
        {
            if (zone == null)
            {
                throw new ArgumentNullException(nameof(zone));
            }

            if (dayId < 1 || dayId > 11)
            {
                throw new ArgumentOutOfRangeException(nameof(dayId));
            }

            bool allowed = zone.TimeZoneStateId != TimeZoneState.Forbidden;
            var writer = new CommandWriter();
            writer.Write(Math.Min(dayId, HolidaySelector), 8);
            WriteRange(writer, allowed, zone.Time1);
            WriteRange(writer, allowed, zone.Time2);
            data = writer.GetBinaryData();
        }

        /// <summary>
        /// The 11 record bytes.
        /// </summary>
        public byte[] GetData()
        {
            return (byte[])data.Clone();
        }

        private static void WriteRange(CommandWriter writer, bool allowed, TimeRange range)
        {
            bool enabled = allowed && range != null && range.StartTime != range.EndTime;
            TimeSpan start = enabled ? range.StartTime : TimeSpan.Zero;
            TimeSpan end = enabled ? range.EndTime : TimeSpan.Zero;
            writer.Write(enabled);
            writer.Write(start.Minutes, 8);
            writer.Write((int)start.TotalHours, 8);
            writer.Write(end.Minutes, 8);
            writer.Write((int)end.TotalHours, 8);
        }
    }
}
