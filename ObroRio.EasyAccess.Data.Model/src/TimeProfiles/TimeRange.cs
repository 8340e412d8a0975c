/*
 * Complex type, stored as columns of the entity that owns it, holding a start and an end TimeSpan.
 * MinimumTime (00:00) and MaximumTime (23:59:59.999) mark the bounds of a full day, and a new
 * range starts and ends at 00:00.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
    [ComplexType]
    public class TimeRange
    {
        private static readonly TimeSpan minimumTime = new TimeSpan(0, 0, 0);
        private static readonly TimeSpan maximumTime = new TimeSpan(0, 23, 59, 59, 999);

        public static TimeSpan MinimumTime
        {
            get
            {
                return minimumTime;
            }
        }
        public static TimeSpan MaximumTime
        {
            get { return maximumTime; }
        }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        public TimeRange()
        {
            StartTime = new TimeSpan(0, 0, 0);
            EndTime = new TimeSpan(0, 0, 0);
        }
    }
}
