using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// A text command to an offline terminal network unit: the operation name, a space and the
    /// comma separated parameters, ended by '#', in the formats
    /// <see cref="CommandResponses.Vnt.VntCommandResponse"/> reads (dates dd.MM.yyyy, times
    /// HH:mm:ss, flags 0 or 1); a parameter that is an array stands for its items. The unit
    /// answers with the same operation name.
    /// </summary>
    public abstract class VntCommand
    {
        /// <summary>
        /// Marks a device message that was handled and needs no answer; it is never sent.
        /// </summary>
        public static readonly VntCommand DummyCommand = new NoCommand();

        private readonly string[] parameters;

        protected VntCommand(string operationName, params object[] parameters)
        {
            OperationName = operationName;
            this.parameters = parameters.SelectMany(p => p as object[] ?? new[] { p }).Select(Format).ToArray();
        }

        /// <summary>
        /// The operation name the answer carries too.
        /// </summary>
        public string OperationName { get; }

        /// <summary>
        /// The command text.
        /// </summary>
        public string Data => parameters.Length == 0
            ? OperationName + "#"
            : OperationName + " " + string.Join(",", parameters) + "#";

        /// <summary>
        /// The command text as sent, in ASCII.
        /// </summary>
        public byte[] BinaryData => Encoding.ASCII.GetBytes(Data);

        /// <summary>
        /// The size of the command text in bytes.
        /// </summary>
        public int BinarySize => Data.Length;

        /// <summary>
        /// A date as active flag and date; an unset date is sent inactive as 01.01.2000.
        /// </summary>
        protected static object[] Date(ActivableDate date)
        {
            return new object[] { date?.IsActive == true && date.Date.HasValue, date?.Date ?? new DateTime(2000, 1, 1) };
        }

        /// <summary>
        /// Time zones as their number, then per zone the day flags (Monday bit 0 to Free4 bit 10),
        /// whether it allows access and its first two ranges.
        /// </summary>
        protected static object[] TimeZones(IEnumerable<TimeZone> zones)
        {
            var list = (zones ?? Enumerable.Empty<TimeZone>()).ToList();
            var result = new List<object> { list.Count };
            foreach (TimeZone zone in list)
            {
                result.Add(TimeZoneHelper.CreateActiveDaysFlags(zone));
                result.Add(zone.TimeZoneStateId != TimeZoneState.Forbidden);
                result.Add(zone.Time1?.StartTime ?? TimeSpan.Zero);
                result.Add(zone.Time1?.EndTime ?? TimeSpan.Zero);
                result.Add(zone.Time2?.StartTime ?? TimeSpan.Zero);
                result.Add(zone.Time2?.EndTime ?? TimeSpan.Zero);
            }

            return result.ToArray();
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case bool flag:
                    return flag ? "1" : "0";
                case DateTime date:
                    return date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
                case TimeSpan time:
                    return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private sealed class NoCommand : VntCommand
        {
            public NoCommand() : base(string.Empty)
            {
            }
        }
    }
}
