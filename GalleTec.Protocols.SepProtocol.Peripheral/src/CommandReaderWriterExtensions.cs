using System;

using GalleTec.Protocols.SepProtocol.Core.Common.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;
using GalleTec.Protocols.Utility;
using GalleTec.Utility.Core.Data;


namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams
{
    /// <summary>
    /// Extension methods used to assist reading and writing data to CommandReaders and  CommandWriters.
    /// </summary>
    internal static class CommandReaderWriterExtensions
    {
        #region MediumDate

        /// <summary>
        /// Writes the medium date.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="date">The date.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void Write(this CommandWriter writer, MediumDate date)
        {
            if (date == null)
            {
                throw new ArgumentNullException();
            }

            // Field order is the wire format: enabled flag first, then day, month and two-digit
            // year, matching ReadMediumDate.
            writer.Write(date.IsEnabled);
            writer.WriteDate(date.Date);
        }

        /// <summary>
        /// Reads the medium date.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static MediumDate ReadMediumDate(this CommandReader reader)
        {
            MediumDate mediumDate = new MediumDate
            {
                IsEnabled = reader.ReadBool(),
                Date      = reader.ReadDate(),
            };

            return mediumDate;
        }

        /// <summary>
        /// Writes the date.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="date">The date.</param>
        public static void WriteDate(this CommandWriter writer, DateTime? date)
        {
            // A null date is written as day 0, month 0, year 0, which the reader side sees as
            // three zero fields.
            writer.Write(date?.Day ?? 0);
            writer.Write(date?.Month ?? 0);
            // Only the two-digit year goes on the wire, so the century is lost and must be
            // restored by Get4LetterYear on read.
            writer.Write(date?.Year.Get2LetterYear() ?? 0);
        }


        /// <summary>
        /// Reads the date.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static DateTime? ReadDate(this CommandReader reader)
        {
            int day       = reader.ReadInt();
            int month     = reader.ReadInt();
            // Fields must be read in the same order WriteDate emits them: day, month, then the
            // two-digit year.
            int year      = (reader.ReadInt()).Get4LetterYear();

            // TryCreate is used so that an all-zero or otherwise impossible day/month/year yields
            // a result instead of a constructor exception.
            DateTime? date = DateTimeFactory.TryCreate(year, month, day);

            return date;
        }

        #endregion

        #region TimeZones

        /// <summary>
        /// Writes the time zone.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="timeZone">The time zone.</param>
        public static void Write(this CommandWriter writer, TimeZoneData timeZone)
        {
            // Layout is flag, first open/close window, second flag, second open/close window;
            // ReadTimeZone must read in exactly this order.
            writer.Write(timeZone.IsEnabled);

            writer.Write(timeZone.Open1);
            writer.Write(timeZone.Close1);

            writer.Write(timeZone.IsEnabled2);

            writer.Write(timeZone.Open2);
            writer.Write(timeZone.Close2);
        }

        /// <summary>
        /// Reads the time zone.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static TimeZoneData ReadTimeZone(this CommandReader reader, DayOfWeekTimeZone dayOfWeek, TypeOfHolidays holiday)
        {
            // DayOfWeek and TypeOfHolidays are not on the wire; the caller supplies them from the
            // context in which the block is read.
            return new TimeZoneData
            {
                DayOfWeek = dayOfWeek,
                IsEnabled  = reader.ReadBool(),

                Open1  = reader.ReadTimeSpan(),
                Close1 = reader.ReadTimeSpan(),

                IsEnabled2 = reader.ReadBool(),

                Open2  = reader.ReadTimeSpan(),
                Close2 = reader.ReadTimeSpan(),
                TypeOfHolidays = holiday
            };
        }

        /// <summary>
        /// Writes the time span.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="time">The time.</param>
        public static void Write(this CommandWriter writer, TimeSpan time)
        {
            // Minutes are sent before hours, and only the Minutes and Hours components are kept,
            // so days and seconds are dropped (1.02:30:15 is sent as 30, 2).
            writer.Write(time.Minutes);
            writer.Write(time.Hours);
        }

        /// <summary>
        /// Reads the time span.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static TimeSpan ReadTimeSpan(this CommandReader reader)
        {
            // Read order mirrors Write(TimeSpan): minutes first, then hours.
            byte minutes = reader.ReadByte();
            byte hours   = reader.ReadByte();

            return new TimeSpan(hours, minutes, 0);
        }

        #endregion

        #region LegicOsInfo

        /// <summary>
        /// Writes the legic os info.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="legicOsInfo">The legic os info.</param>
        public static void Write(this CommandWriter writer, LegicOSInfo legicOsInfo)
        {
            // Field order defines the wire layout; the bootloader version goes least significant
            // part first.
            writer.Write(legicOsInfo.ProductType);
            writer.Write(legicOsInfo.HardwareIdentification);
            writer.Write(legicOsInfo.ApplicationCircuitVersion);
            writer.Write(legicOsInfo.BootloaderVersionLSB);
            writer.Write(legicOsInfo.BootloaderVersionMSB);
            writer.Write(legicOsInfo.ApplicationType);
            writer.Write(legicOsInfo.Firmware);
        }

        #endregion
    }
}
