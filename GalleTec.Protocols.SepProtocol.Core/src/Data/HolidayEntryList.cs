/*
 * A list of HolidayEntry values, with copy constructors that clone each entry and two decoders for
 * holiday data received as bytes. One decoder reads consecutive three-byte entry records until a
 * record position starts with zero. It reports through a ref flag whether the data ran out before
 * such a terminator. The other decoder reads a bitmap in which each cleared bit marks a holiday,
 * covering months chosen by a select value.
 */
using GalleTec.Utility.Core.Converter;
using GalleTec.Utility.Logging;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
    public class HolidayEntryList : List<HolidayEntry>
    {
        private static readonly Logger Logger = LogHelper.GetLogger<HolidayEntryList>();

        public HolidayEntryList()
        {
        }

        /// <summary>
        /// Each entry is copied through HolidayEntry's copy constructor, so later property changes
        /// on the source entries do not affect this list. A null argument gives an empty list.
        /// </summary>
        public HolidayEntryList(HolidayEntryList holidayEntryList)
        {
            if (holidayEntryList != null)
            {
                foreach (HolidayEntry holidayEntry in holidayEntryList)
                {
                    this.Add(new HolidayEntry(holidayEntry));
                }
            }
        }

        public HolidayEntryList(List<HolidayEntry> holidayEntryList)
        {
            if (holidayEntryList != null)
            {
                foreach (HolidayEntry holidayEntry in holidayEntryList)
                {
                    this.Add(new HolidayEntry(holidayEntry));
                }
            }
        }

        public static bool IsNullOrEmpty(HolidayEntryList value)
        {
            if (value == null)
                return true;
            if (value.Count <= 0)
                return true;
            return false;
        }

        /// <summary>
        /// ignoreFirstByte skips one leading byte before the first record. Example: {x, a, b, c, 0}
        /// with ignoreFirstByte true decodes one entry from a, b, c and leaves isContinue false.
        /// </summary>
        public static HolidayEntryList GetHolidays(byte[] data, bool ignoreFirstByte, ref bool isContinue)
        {
            byte[] holidayEntry = new byte[3];
            int index = ignoreFirstByte ? 1 : 0;
            HolidayEntryList holidayEntryList = new HolidayEntryList();

            // A zero where the first record would start means there are no records at all.
            isContinue = data[index] != 0;
            while (isContinue && (index < data.Length))
            {
                Array.Copy(data, index, holidayEntry, 0, 3);
                holidayEntryList.Add(HolidayEntry.GetHolidayEntry(holidayEntry));

                index += 3;
                // A zero byte at the next record position ends the loop with isContinue false.
                // Reaching the end of data instead leaves isContinue true for the caller.
                isContinue = index >= data.Length || data[index] != 0x00;
            }

            return holidayEntryList;
        }

        /// <summary>
        /// Each byte after data[0] holds eight days of one month, four bytes per month, and a
        /// cleared bit marks a holiday. Months count up from 1 + 6 * select, so select 0 starts at
        /// January and 1 at July.
        /// </summary>
        public static HolidayEntryList GetHolidays(byte[] data, int select)
        {
            HolidayEntryList holidayEntryList = new HolidayEntryList();
            int month = 1 + 6 * select;
            int day = 0;
            for (int index = 1; index < data.Length; index++)
            {
                // 0xFF has no cleared bits, so the byte yields no entries. It still advances the
                // day and month counters exactly like the path below, keeping later bytes aligned.
                if (data[index] == 0xFF)
                {
                    day++;
                    if (index % 4 == 0)
                    {
                        month++;
                        day = 0;
                    }
                    continue;
                }

                for (int bit = 0; bit < 8; bit++)
                {
                    if (!BitCopy.GetBitToBoolean(data[index], bit))
                    {
                        // Example: the third byte of a month (day counter 2) with bit 4 cleared
                        // gives 4 + 16 + 1 = 21. The four bytes span days 1 to 32, so bits past
                        // the month's end give impossible dates.
                        int currentDay = bit + (8 * day) + 1;
                        try
                        {
                            holidayEntryList.Add(HolidayEntry.GetHolidayEntry(currentDay, month));
                        }
                        catch (ArgumentOutOfRangeException ae)
                        {
                            Logger.Warn(ae, "Received invalid holiday entry: {0}.{1}.", currentDay, month);
                        }
                    }
                }

                day++;
                if (index % 4 == 0)
                {
                    month++;
                    day = 0;
                }
            }
            return holidayEntryList;
        }
    }
}
