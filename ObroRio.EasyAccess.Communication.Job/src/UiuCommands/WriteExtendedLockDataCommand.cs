/*
 * Builds the lock interface unit payload that writes a component's extended lock data. The
 * constructor writes every field in one fixed order: codes, version and device freepass mode,
 * eight time zones, two dates, medium flags and event settings. For each zone, WriteTimeZone uses
 * IsSet and WriteRange; WriteDate writes each date. Missing zones, ranges and dates are written as
 * zeros, so the payload length stays the same.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Communication.Job.ComponentCommands;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Writes the extended lock data of a component (version 1) in the layout
    /// <see cref="CommandResponses.Uiu.ReadExtendedLockDataResponse"/> reads: freepass mode, the
    /// first eight freepass time zones (two ranges of hour and minute each), the freepass dates,
    /// the medium functions and the event settings.
    /// </summary>
    public class WriteExtendedLockDataCommand : UiuCommand
    {
        private const int ExtendedVersion = 1;
        private const int TimeZoneCount = 8;
        /// <summary>
        /// The event settings take six bytes, so 94 zero bytes pad them to this size.
        /// </summary>
        private const int ExtendedDataSize = 100;

        public WriteExtendedLockDataCommand(ElectronicComponent component, int companyCode)
            : base(UiuCommandCodes.WriteExtendedLockData)
        {
            Writer.Write(companyCode, 16);
            Writer.Write(0, 8);
            Writer.Write(component.CylinderCode, 32);
            Writer.Write(ExtendedVersion, 8);
            // An unknown freepass mode id throws ArgumentOutOfRangeException before the rest of
            // the payload is written.
            Writer.Write((int)WriteFreepassMode.ToDeviceMode(component.FreepassModeId), 8);

            // Only the first eight zones are kept; with three zones, slots 3 to 7 are written
            // empty.
            TimeZone[] zones = component.TimeProfile?.TimeZones?.Take(TimeZoneCount).ToArray() ?? new TimeZone[0];
            for (int i = 0; i < TimeZoneCount; i++)
            {
                WriteTimeZone(i < zones.Length ? zones[i] : null);
            }

            WriteDate(component.StartDate);
            WriteDate(component.EndDate);

            Writer.Write(component.OperationModeLed);
            Writer.Write(component.WriteTransactionOnMedium);
            Writer.Write(component.CylinderCodeListOnMedium);

            // Only the low two bits are kept, e.g. 6 becomes 2.
            Writer.Write(component.SwConfigId & 0x03, 8);
            Writer.Write(component.LogTransactions);
            Writer.Write(component.LogBatteryStatus);
            Writer.Write(component.AllowAccessOnError);
            Writer.Write(component.LogTransactionsCount, 8);
            Writer.Write(component.LogBatteryStatusCount, 8);
            Writer.Write(new byte[ExtendedDataSize - 6]);
        }

        private void WriteTimeZone(TimeZone zone)
        {
            // A forbidden zone is written like a missing one: both flags false, all times zero.
            bool allowed = zone != null && zone.TimeZoneStateId != TimeZoneState.Forbidden;
            TimeRange first = allowed ? zone.Time1 : null;
            TimeRange second = allowed ? zone.Time2 : null;
            Writer.Write(IsSet(first));
            Writer.Write(IsSet(second));
            WriteRange(first);
            WriteRange(second);
        }

        /// <summary>
        /// A range whose start equals its end, e.g. 08:00 to 08:00, counts as unset.
        /// </summary>
        private static bool IsSet(TimeRange range) => range != null && range.StartTime != range.EndTime;

        private void WriteRange(TimeRange range)
        {
            TimeSpan start = IsSet(range) ? range.StartTime : TimeSpan.Zero;
            TimeSpan end = IsSet(range) ? range.EndTime : TimeSpan.Zero;
            // TotalHours lets an end of one whole day be written as 24, where Hours would give 0.
            Writer.Write((int)start.TotalHours, 8);
            Writer.Write(start.Minutes, 8);
            Writer.Write((int)end.TotalHours, 8);
            Writer.Write(end.Minutes, 8);
        }

        private void WriteDate(ActivableDate date)
        {
            // With no date, the default is written as day 1, month 1, year 0, and the active flag
            // is false.
            DateTime value = date?.Date ?? new DateTime(2000, 1, 1);
            Writer.Write(date?.IsActive == true && date.Date.HasValue);
            Writer.Write(value.Day, 8);
            Writer.Write(value.Month, 8);
            Writer.Write(value.Year - 2000, 8);
        }
    }
}
