/*
 * Holds one calendar entry (a date, a yearly-repeat flag and a holiday type id, linked to a
 * calendar) and turns it into and back from a semicolon-separated text form. ToString writes the
 * date in the invariant short date pattern, then 1 or 0 for the flag, then the holiday type id.
 * Parse reads those three fields back in that order, so the two methods must change together. Both
 * TryParse overloads wrap Parse and turn any exception into false.
 */
namespace ObroRio.EasyAccess.Data.Model.Calendars
{
    using System;
    using System.Globalization;
    using System.ComponentModel.DataAnnotations.Schema;

    [Serializable]
    public class CalendarDetail : EntityBase
    {
        private const string Splitter = ";";

        public DateTime Date { get; set; }

        [ForeignKey("HolidayTypeId")]
        public HolidayType HolidayType { get; set; }

        public int HolidayTypeId { get; set; }

        public bool RepeatYearly { get; set; }

        [ForeignKey("CalendarId")]
        public Calendar Calendar { get; set; }

        public int CalendarId { get; set; }

        public override string ToString()
        {
            string repeatYearly = this.RepeatYearly ? "1" : "0";
            // The invariant short date pattern is month/day/year, so a yearly entry with holiday
            // type 3 becomes that date followed by ;1;3, which Parse with the invariant culture
            // reads back.
            return string.Format("{0}{3}{1}{3}{2}", this.Date.ToString(CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture), repeatYearly, this.HolidayTypeId, Splitter);
        }

        public static CalendarDetail Parse(string s)
        {
            return Parse(s, CultureInfo.InvariantCulture);
        }

        public static CalendarDetail Parse(string s, IFormatProvider provider)
        {
            // Null or empty input returns null instead of throwing, so TryParse reports true with
            // a null result for it.
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            var pars = s.Split(new string[] { Splitter }, StringSplitOptions.None);

            // Any other count of separators fails here, including a separator inside a field; for
            // example "a;b" splits into two parts.
            if (pars.Length != 3)
            {
                throw new FormatException();
            }

            var result = new CalendarDetail();
            result.Date = DateTime.Parse(pars[0], provider);

            switch (pars[1])
            {
                case "1": result.RepeatYearly = true; break;
                case "0": result.RepeatYearly = false; break;
                default: throw new FormatException("Invalid RepeatYearly " + pars[1]);
            }

            // The provider is not passed here, so the current culture applies to the id, and a
            // non-numeric id throws FormatException.
            result.HolidayTypeId = int.Parse(pars[2]);

            return result;
        }

        public static bool TryParse(string s, IFormatProvider provider, out CalendarDetail result)
        {
            try
            {
                result = Parse(s, provider);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        public static bool TryParse(string s, out CalendarDetail result)
        {
            try
            {
                result = Parse(s);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Copies the date, the flag, the holiday type id and the HolidayType reference, and leaves
        /// the target's Calendar and CalendarId unchanged.
        /// </summary>
        public void CopyTo(CalendarDetail calendarDetail)
        {
            calendarDetail.Date = this.Date;
            calendarDetail.RepeatYearly = this.RepeatYearly;
            calendarDetail.HolidayTypeId = this.HolidayTypeId;
            calendarDetail.HolidayType = this.HolidayType;
        }
    }
}
