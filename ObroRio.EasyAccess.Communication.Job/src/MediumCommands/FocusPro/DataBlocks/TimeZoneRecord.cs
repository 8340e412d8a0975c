/*
 * Encodes a time zone as a 40-bit record. It holds the low 8 day flags, then two time ranges in
 * 15-minute steps, with flag bits 8 to 10 and the allowed marker filling the spare top bit of each
 * range byte. It has no checksum of its own and is placed inside the blocks that call GetData.
 */
using System;
using GalleTec.Protocols.Utility;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro.DataBlocks
{
    public class TimeZoneRecord
    {
        private CommandWriter writer;
        private int activeDayFlags;
        private TimeSpan? start1;
        private TimeSpan? end1;
        private TimeSpan? start2;
        private TimeSpan? end2;
        private bool allowedZone;

        public byte[] GetData()
        {
            if (writer.Position < 40)
            {
                writer.Write(activeDayFlags, 8);

                // At least one range must have been added, since start1.Value throws otherwise.
                // Start times are truncated to 15-minute steps, e.g. 08:10 gives 32. End times get
                // one minute added first, so 17:59 gives 1080 / 15 = 72.
                writer.Write((int)start1.Value.TotalMinutes / 15, 7);
                writer.Write(activeDayFlags >> 8, 1);

                writer.Write((int)(end1.Value.TotalMinutes + 1) / 15, 7);
                writer.Write(activeDayFlags >> 9, 1);

                writer.Write(start2.HasValue ? (int)start2.Value.TotalMinutes / 15 : 0, 7);
                writer.Write(activeDayFlags >> 10, 1);

                writer.Write(end2.HasValue ? (int)(end2.Value.TotalMinutes + 1) / 15 : 0, 7);
                writer.Write(allowedZone, 1);
            }
            else
            {
                writer = new CommandWriter();
                return GetData();
            }

            return writer.GetBinaryData();
        }

        public TimeZoneRecord(TimeZone zone)
        {
            if (zone == null)
            {
                throw new ArgumentNullException(nameof(zone));
            }

            writer = new CommandWriter();
            activeDayFlags = TimeZoneHelper.CreateActiveDaysFlags(zone);
            // State id 3 clears the final bit; any other state sets it.
            allowedZone = zone.TimeZoneStateId != 3;
        }

        public void AddAllowedRange(TimeRange timeRange)
        {
            // Only two ranges fit: the first call fills slot one and the second fills slot two.
            if (start1.HasValue && start2.HasValue)
            {
                throw new InvalidOperationException("maximum number of time ranges exceeded.");
            }

            if (!start1.HasValue)
            {
                start1 = timeRange.StartTime;
                end1 = timeRange.EndTime;
            }
            else
            {
                start2 = timeRange.StartTime;
                end2 = timeRange.EndTime;
            }
        }
    }
}
