/*
 * Holds a component's clock reading as a DateTime, a weekday number and a status flag. It also
 * holds helpers that convert between two- and four-digit years and map DayOfWeek to Monday-based
 * numbers 1 to 7. The field-by-field constructor expands the year through Get4LetterYear before
 * building the DateTime.
 */
using System;
using GalleTec.Utility.Core.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data
{
    public class ComponentDateTime
    {
        public DateTime DateTime { get; set; }

        public int DayOfTheWeek { get; set; }

        public bool DateTimeStatus { get; set; }
        /// <summary>
        /// The defaults mark an unread clock: MinValue, weekday -1 and status false.
        /// </summary>
        public ComponentDateTime()
        {
            DateTime = DateTime.MinValue;
            DayOfTheWeek = 0-1;
            DateTimeStatus = false;
        }

        /// <summary>
        /// A null source skips all assignments, leaving weekday 0 rather than the -1 that the
        /// parameterless constructor sets.
        /// </summary>
        public ComponentDateTime(ComponentDateTime componentDateTime)
        {
            if (componentDateTime != null)
            {
                DateTime = componentDateTime.DateTime;
                DayOfTheWeek = componentDateTime.DayOfTheWeek;
                DateTimeStatus = componentDateTime.DateTimeStatus;
            }
        }


        public ComponentDateTime(int second, int minute, int hour, int day, int month, int year, int dayOfWeek, int status)
        {
            // Any nonzero status counts as true.
            DateTimeStatus = Convert.ToBoolean(status);

            DateTime = GalleTec.Utility.Core.Data.DateTimeFactory.Create(GetDateTimeSepFormat.Get4LetterYear(year), month, day, hour, minute, second);     
            DayOfTheWeek = dayOfWeek;
        }


    }


    public static class GetDateTimeSepFormat
    {
        public static string DateTimeFormat { get { return "dd.MM.yyyy HH:mm"; } }

        public static string DateFormat { get { return "dd.MM.yyyy"; } }

        public static string TimeFormat { get { return "HH:mm"; } }

        static int _min2DigYear = 80;
        static int _min4DigYear = 1900;
        static int _current4DigYear = 2000;
        static int _max2DigYear = 100;

        /// <summary>
        /// Values of 1900 and up are returned as they are; smaller ones above 80 get 1900 added,
        /// and the rest get 2000, so 85 gives 1985, 80 gives 2080 and 24 gives 2024.
        /// </summary>
        public static int Get4LetterYear(this int year)
        {
            if ((year / _min4DigYear) != 0)
                return year;

            return (year > _min2DigYear ? _min4DigYear : _current4DigYear) + year;
        }

        /// <summary>
        /// Keeps the last two digits of larger values, so 2024 gives 24, while values under 100
        /// come back unchanged.
        /// </summary>
        public static int Get2LetterYear(this int year)
        {
            if ((year / _max2DigYear) != 0)
                return year % _max2DigYear;

            return year;
        }


        public static int GetCurrentDayOfTheWeek(DateTime today)
        {
            switch (today.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 1;
                case DayOfWeek.Tuesday:
                    return 2;
                case DayOfWeek.Wednesday:
                    return 3;
                case DayOfWeek.Thursday:
                    return 4;
                case DayOfWeek.Friday:
                    return 5;
                case DayOfWeek.Saturday:
                    return 6;
                case DayOfWeek.Sunday:
                    return 7;
            }

            return 0;
        }

    }

}
