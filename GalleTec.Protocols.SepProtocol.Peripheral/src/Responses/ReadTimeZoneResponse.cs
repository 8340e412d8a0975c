/*
 * Response whose payload starts with an 8-bit selector that decides what follows: selectors One to
 * Eight carry time zone data, while Nine and Ten carry a medium date. On load, One to Seven map to
 * Monday through Sunday with state holidays, and Eight maps to weekdays with company holidays.
 * These values are passed to the reader. On save, the selector is written first, then whichever of
 * the two properties it names; the other property is neither changed nor written.
 */
using System;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses
{
    public class ReadTimeZoneResponse : PeripheralResponseBase
    {
        public ReadTimeZoneResponse()
            : base(CommandCode.ReadTimeZone, 12)
        {
        }

        public TimeZoneVisionSelector Select { get; set; }

        public MediumDate StartEndDate { get; set; }

        public TimeZoneData TimeZone { get; set; }

        internal override void LoadPayload(CommandReader reader)
        {
            // An unknown selector byte casts without error here and then throws
            // ArgumentOutOfRangeException in the switch below.
            Select = (TimeZoneVisionSelector)reader.ReadByte();
            switch (Select)
            {
                case TimeZoneVisionSelector.One:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Monday, TypeOfHolidays.StateHolidays);
                    break;
                case TimeZoneVisionSelector.Two:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Tuesday, TypeOfHolidays.StateHolidays);
                    break;
                case TimeZoneVisionSelector.Three:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Wednesday, TypeOfHolidays.StateHolidays);
                    break;
                case TimeZoneVisionSelector.Four:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Thursday, TypeOfHolidays.StateHolidays);
                    break;
                case TimeZoneVisionSelector.Five:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Friday, TypeOfHolidays.StateHolidays);
                    break;
                case TimeZoneVisionSelector.Six:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Saturday, TypeOfHolidays.StateHolidays);
                    break;
                case TimeZoneVisionSelector.Seven:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Sunday, TypeOfHolidays.StateHolidays);
                    break;
                case TimeZoneVisionSelector.Eight:
                    TimeZone = reader.ReadTimeZone(DayOfWeekTimeZone.Weekday, TypeOfHolidays.CompanyHolidays);
                    break;
                case TimeZoneVisionSelector.Nine:
                // Nine and Ten share one layout: only StartEndDate is filled, and TimeZone keeps
                // whatever value it had before.
                case TimeZoneVisionSelector.Ten:
                    StartEndDate = reader.ReadMediumDate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void SavePayload(CommandWriter writer)
        {
            // The selector is written before the switch, so an unknown value throws only after its
            // byte has already been written.
            writer.Write((int)Select, 8);

            switch (Select)
            {
                case TimeZoneVisionSelector.One:
                case TimeZoneVisionSelector.Two:
                case TimeZoneVisionSelector.Three:
                case TimeZoneVisionSelector.Four:
                case TimeZoneVisionSelector.Five:
                case TimeZoneVisionSelector.Six:
                case TimeZoneVisionSelector.Seven:
                case TimeZoneVisionSelector.Eight:
                    // Saving does not pick by day or holiday type; all eight selectors pass the
                    // stored TimeZone to the writer as it is.
                    writer.Write(TimeZone);
                    break;
                case TimeZoneVisionSelector.Nine:
                case TimeZoneVisionSelector.Ten:
                    writer.Write(StartEndDate);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
