/*
 * Wraps a DateTime as a holiday date that may or may not carry a year. Dates built without a year
 * are stored in the fixed year DefaultYear, and Year reports null for that year, so yearless and
 * dated holidays share one comparable value. Equality, ordering, hashing and the comparison
 * operators all delegate to the wrapped DateTime. XML serialization writes day, month and an
 * optional year as attributes. Reading accepts either that attribute form or an element whose
 * content is a plain date.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
    public struct HolidayDate : IComparable<HolidayDate>, IComparable, IXmlSerializable
    {
        #region XmlNames
        private const string DayXmlAttribute = "day";
        private const string MonthXmlAttribute = "month";
        private const string YearXmlAttribute = "year";
        #endregion XmlNames

        /// <summary>
        /// Marker year for dates without a year. It is a leap year, so 29 February can be stored. A
        /// real date that falls in this year is also reported as yearless by Year and ToString.
        /// </summary>
        public const int DefaultYear = 1996;
        private DateTime date;

        /// <summary>
        /// Stores the date in DefaultYear. An impossible month/day pair throws
        /// ArgumentOutOfRangeException from the DateTime constructor.
        /// </summary>
        public HolidayDate(int month, int day)
            : this(new DateTime(DefaultYear, month, day))
        {
        }

        public HolidayDate(int year, int month, int day)
            : this(new DateTime(year, month, day))
        {
        }

        public HolidayDate(DateTime date)
        {
            this.date = date;
        }

        public DateTime DateTime {
            get { return date; }
        }

        /// <summary>
        /// Null whenever the stored year equals DefaultYear, so new HolidayDate(1996, 5, 1) reports
        /// no year, just like new HolidayDate(5, 1).
        /// </summary>
        public int? Year {
            get {
                if (date.Year != DefaultYear) {
                    return date.Year;
                }

                return null;
            }
        }

        public int Month {
            get { return date.Month; }
        }

        public int Day {
            get { return date.Day; }
        }

        public static bool operator <(HolidayDate left, HolidayDate right)
        {
            return left.date < right.date;
        }

        public static bool operator >(HolidayDate left, HolidayDate right)
        {
            return left.date > right.date;
        }

        public static bool operator <=(HolidayDate left, HolidayDate right)
        {
            return left.date <= right.date;
        }

        public static bool operator >=(HolidayDate left, HolidayDate right)
        {
            return left.date >= right.date;
        }

        public static bool operator ==(HolidayDate left, HolidayDate right)
        {
            return left.date == right.date;
        }

        public static bool operator !=(HolidayDate left, HolidayDate right)
        {
            return left.date != right.date;
        }

        /// <summary>
        /// Adds one day to the stored DateTime. A yearless 31 December therefore becomes 1 January
        /// 1997, which then reports Year 1997.
        /// </summary>
        public HolidayDate Tomorrow()
        {
            return new HolidayDate(this.date.AddDays(1));
        }

        /// <summary>
        /// Zero-pads each part. For example, 1 May 2024 gives "01.05.2024", while a yearless 1 May
        /// gives "01.05." with a trailing dot.
        /// </summary>
        public override string ToString()
        {
            if (this.Year.HasValue)
            {
                return string.Format("{0:D2}.{1:D2}.{2:D4}", this.Day, this.Month, this.Year.Value);
            }
            else
            {
                return string.Format("{0:D2}.{1:D2}.", this.Day, this.Month);
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is HolidayDate))
            {
                return false;
            }

            HolidayDate other = (HolidayDate)obj;
            return other.date == this.date;
        }

        public override int GetHashCode()
        {
            return this.date.GetHashCode();
        }

        public int CompareTo(HolidayDate other)
        {
            return this.date.CompareTo(other.date);
        }

        /// <summary>
        /// Casts the argument, so a null or non-HolidayDate argument throws instead of returning a
        /// result.
        /// </summary>
        int IComparable.CompareTo(object other)
        {
            return this.CompareTo((HolidayDate)other);
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// When the day attribute is absent, the element content is parsed as a date and only its
        /// month and day are kept, so any year in that content is dropped.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            string dayAttribute = reader.GetAttribute(DayXmlAttribute);
            if (string.IsNullOrEmpty(dayAttribute))
            {
                // just a DateTime as content
                reader.MoveToContent();
                DateTime dt = reader.ReadElementContentAsDateTime();
                this.date = new DateTime(DefaultYear, dt.Month, dt.Day);
            }
            else
            {
                // Uses int.Parse, so a missing month attribute or non-numeric text throws.
                var day = int.Parse(dayAttribute);
                var month = int.Parse(reader.GetAttribute(MonthXmlAttribute));

                string year = reader.GetAttribute(YearXmlAttribute);
                if (string.IsNullOrEmpty(year))
                {
                    this.date = new DateTime(DefaultYear, month, day);
                }
                else
                {
                    this.date = new DateTime(int.Parse(year), month, day);
                }

                // Skip moves past the whole element. The content branch needs no Skip because
                // ReadElementContentAsDateTime already consumes the element.
                reader.Skip();
            }
        }

        /// <summary>
        /// Writes attributes only, in invariant culture. Year is omitted for yearless dates, so
        /// ReadXml restores them to DefaultYear.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(DayXmlAttribute, this.Day.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(MonthXmlAttribute, this.Month.ToString(CultureInfo.InvariantCulture));
            if (this.Year.HasValue)
            {
                writer.WriteAttributeString(YearXmlAttribute, this.Year.Value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
