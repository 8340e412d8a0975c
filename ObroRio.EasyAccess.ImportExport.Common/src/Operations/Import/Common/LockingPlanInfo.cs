/*
 * Holds the settings of the plan an import writes to, copied from constructor arguments, along
 * with an export time parsed from the plan element. Apart from Id, which SetId can replace, every
 * value stays as constructed.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// The plan an import writes to. The export time comes from the ExportedDate and ExportedTime
    /// attributes that the locking plan serializer stamps on the plan element; without them it is
    /// <see cref="DateTime.MinValue"/>.
    /// </summary>
    public class LockingPlanInfo : ILockingPlanInfo
    {
        public LockingPlanInfo(
            int id,
            Philosophy philosophy,
            bool isSeaNet,
            bool isDemo,
            string name,
            string number,
            int philosophyId,
            SourceType sourceType,
            int eventsConservationTime,
            bool eventsConservationTimeEnabled,
            int jobsConservationTime,
            bool jobsConservationTimeEnabled,
            XElement element)
        {
            Id = id;
            Philosophy = philosophy;
            IsSeaNet = isSeaNet;
            IsDemo = isDemo;
            Name = name;
            Number = number;
            PhilosophyId = philosophyId;
            SourceType = sourceType;
            EventsConservationTime = eventsConservationTime;
            EventsConservationTimeEnabled = eventsConservationTimeEnabled;
            JobsConservationTime = jobsConservationTime;
            JobsConservationTimeEnabled = jobsConservationTimeEnabled;
            // Parsed from the element alone. A null element gives DateTime.MinValue because both
            // attribute reads then yield null.
            ExportTimestamp = ReadExportTimestamp(element);
        }

        public int Id { get; private set; }
        public string Number { get; private set; }
        public string Name { get; private set; }
        public bool IsDemo { get; private set; }
        public Philosophy Philosophy { get; private set; }
        public bool IsSeaNet { get; private set; }
        public int PhilosophyId { get; private set; }
        public int EventsConservationTime { get; private set; }
        public bool EventsConservationTimeEnabled { get; private set; }
        public bool JobsConservationTimeEnabled { get; private set; }
        public int JobsConservationTime { get; private set; }
        public SourceType SourceType { get; private set; }
        public DateTime ExportTimestamp { get; private set; }

        /// <summary>
        /// The only member that changes the object after construction.
        /// </summary>
        public void SetId(int id)
        {
            Id = id;
        }

        private static DateTime ReadExportTimestamp(XElement element)
        {
            // The null-conditional reads a missing element as null, and the string cast turns a
            // missing attribute into null instead of throwing.
            var date = (string)element?.Attribute("ExportedDate");
            var time = (string)element?.Attribute("ExportedTime");
            DateTime timestamp;
            // Date and time are joined and parsed as one twelve-digit string, yyMMdd followed by
            // HHmmss. A missing attribute, a digit too few or many, any non-digit, or an
            // out-of-range field such as hour 24 fails the exact parse and yields MinValue without
            // throwing. With DateTimeStyles.None the result's Kind is Unspecified.
            return date != null && time != null &&
                   DateTime.TryParseExact(date + time, "yyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out timestamp)
                ? timestamp
                : DateTime.MinValue;
        }
    }
}
