/*
 * Sends a selector byte behind the WriteTimeZone code, followed by either a date or a time zone,
 * depending on the selector. When loading, the selector picks the day and holiday type before the
 * time zone is read. When saving, only the field the selector calls for is written after the
 * selector.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands
{
    /// <summary>
    /// Writes one time zone entry in the layout ReadTimeZoneResponse reads: the selector, then a
    /// time zone for One to Eight or a date for Nine and Ten.
    /// </summary>
    public class WriteTimeZoneCommand : PeripheralCommandBase
    {
        /// <summary>
        /// The days selectors One to Seven stand for.
        /// </summary>
        private static readonly DayOfWeekTimeZone[] Days =
        {
            DayOfWeekTimeZone.Monday, DayOfWeekTimeZone.Tuesday, DayOfWeekTimeZone.Wednesday, DayOfWeekTimeZone.Thursday,
            DayOfWeekTimeZone.Friday, DayOfWeekTimeZone.Saturday, DayOfWeekTimeZone.Sunday,
        };

        public WriteTimeZoneCommand() : base(CommandCode.WriteTimeZone, 12)
        { }

        public TimeZoneVisionSelector Select { get; set; }

        /// <summary>
        /// Set on load only for selectors Nine and Ten; for the other selectors this property is
        /// left untouched, and TimeZone is left untouched for Nine and Ten.
        /// </summary>
        public MediumDate StartEndDate { get; set; }

        public TimeZoneData TimeZone { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            Select = (TimeZoneVisionSelector)reader.ReadByte();
            switch (Select)
            {
                // Selector Eight reads a weekday time zone under company holidays.
                case TimeZoneVisionSelector.Eight:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Weekday, TypeOfHolidays.CompanyHolidays);
                    break;
                case TimeZoneVisionSelector.Nine:
                // Nine and Ten carry a date instead of a time zone.
                case TimeZoneVisionSelector.Ten:
                    StartEndDate = reader.ReadMediumDate();
                    break;
                default:
                    // Every other selector must fall between One and Seven in enum order; anything
                    // else, such as a byte the enum doesn't name, throws before a time zone is
                    // read.
                    if (Select < TimeZoneVisionSelector.One || Select > TimeZoneVisionSelector.Seven)
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                    // Days is indexed by the selector's value minus one and read under state
                    // holidays, so One to Seven must count up from 1 to line up with Monday to
                    // Sunday.
                    TimeZone = reader.ReadTimeZone(Days[(int)Select - 1], TypeOfHolidays.StateHolidays);
                    break;
            }
        }

        protected override void SavePayload(CommandWriter writer)
        {
            writer.Write((int)Select, 8);
            // Every selector other than Nine and Ten writes TimeZone, Eight included, matching the
            // load side.
            if (Select == TimeZoneVisionSelector.Nine || Select == TimeZoneVisionSelector.Ten)
            {
                writer.Write(StartEndDate);
            }
            else
            {
                writer.Write(TimeZone);
            }
        }
    }
}
