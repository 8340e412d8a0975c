/*
 * TimeZoneData holds one weekday schedule: a day, two open/close intervals, an enable flag for
 * each interval and a set of holiday flags. It converts that schedule to and from two device byte
 * layouts. The 5-byte FocusPro layout keeps times as 15-minute steps and packs the flags into the
 * top bits. The 11-byte Vision layout stores a day code and minute/hour byte pairs.
 * GetTimeZoneData picks a decoder by array length, and CopyToVision or CopyToFocusPro write a
 * schedule back into a caller's buffer.
 */
using System;
using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	/// <summary>
	///     Data structure for a time zone.
	/// </summary>
	public class TimeZoneData
	{
		public static readonly TimeSpan Midnight = new TimeSpan(0, 0, 0);

		/// <summary>
		///     Default constructor
		/// </summary>
		public TimeZoneData()
		{
		}

		/// <summary>
		///     Copy constructor
		/// </summary>
		/// <param name="timeZoneData"></param>
		public TimeZoneData(TimeZoneData timeZoneData) : this()
		{
			// A null source leaves every property at its default value.
			if (timeZoneData == null) return;
			DayOfWeek = timeZoneData.DayOfWeek;
			Open1 = timeZoneData.Open1;
			Close1 = timeZoneData.Close1;
			Open2 = timeZoneData.Open2;
			Close2 = timeZoneData.Close2;
			IsEnabled = timeZoneData.IsEnabled;
			IsEnabled2 = timeZoneData.IsEnabled2;
			TypeOfHolidays = timeZoneData.TypeOfHolidays;
		}

		/// <summary>
		///     Day of week of the time zone
		/// </summary>
		public DayOfWeekTimeZone DayOfWeek { get; set; }

		/// <summary>
		///     Open time for the first interval
		/// </summary>
		public TimeSpan Open1 { get; set; }

		/// <summary>
		///     Close time for the first interval
		/// </summary>
		public TimeSpan Close1 { get; set; }

		/// <summary>
		///     Open time for the second interval
		/// </summary>
		public TimeSpan Open2 { get; set; }

		/// <summary>
		///     Close time for the second interval
		/// </summary>
		public TimeSpan Close2 { get; set; }

		/// <summary>
		/// Indicate whether the time zone is enabled for the component
		/// </summary>
		public bool IsEnabled { get; set; }

		/// <summary>
		/// Enable flag for the second interval; FocusPro decoding derives it rather than reading
		/// it.
		/// </summary>
		public bool IsEnabled2 { get; set; }

		public TypeOfHolidays TypeOfHolidays { get; set; }

		public static TimeZoneData GetTimeZoneData(byte[] data)
		{
			// The array length alone selects the layout: 5 bytes is FocusPro and 11 bytes is
			// Vision at offset 0. Any other length returns null, and a null array throws.
			switch (data.Length)
			{
				case 5:
					return GetTimeZoneDataForFocusPro(data);
				case 11:
					return GetTimeZoneDataForVision(data, 0);
			}
			return null;
		}

		private static TimeZoneData GetTimeZoneDataForFocusPro(byte[] data)
		{
			var timeZoneData = new TimeZoneData();
			// The low seven bits of byte 0 are a weekday bitmask. The top bits of bytes 0 to 3
			// carry holiday flags F1 to F4, and the top bit of byte 4 carries IsEnabled.
			timeZoneData.DayOfWeek = GetDayOfWeekForFocusPro(data[0].GetBits(0, 7));
			// Each time byte counts quarter hours, so a value of 34 becomes 510 minutes, which is
			// 08:30.
			timeZoneData.Open1 = GetTime(data[1].GetBits(0, 7));
			timeZoneData.Close1 = GetTime(data[2].GetBits(0, 7));
			var open2 = data[3].GetBits(0, 7);
			timeZoneData.Open2 = GetTime(open2);
			timeZoneData.Close2 = GetTime(data[4].GetBits(0, 7));
			timeZoneData.TypeOfHolidays = GetTypeOfHolidays(data[0].GetBitToBoolean(7), data[1].GetBitToBoolean(7), data[2].GetBitToBoolean(7), data[3].GetBitToBoolean(7));
			timeZoneData.IsEnabled = data[4].GetBitToBoolean(7);
			// FocusPro has no flag of its own for the second interval. It counts as enabled when
			// the zone is enabled and Open2 is not zero, so a second interval opening at 00:00
			// decodes as disabled.
			timeZoneData.IsEnabled2 = timeZoneData.IsEnabled && open2 != 0;

			return timeZoneData;
		}

		public static TimeZoneData GetTimeZoneDataForVision(byte[] data, int offset)
		{
			var timeZoneData = new TimeZoneData();
			timeZoneData.DayOfWeek = GetDayOfWeekForVision(data[offset]);

			// Layout from offset: [0] day code, [1] enabled, [2,3] Open1 minute/hour, [4,5]
			// Close1, [6] second enabled, [7,8] Open2, [9,10] Close2. The hour byte is passed
			// first, so bytes 30, 8 give 08:30.
			timeZoneData.IsEnabled = EndianBitConverter.Little.ToBoolean(data, offset + 1);
			timeZoneData.Open1 = new TimeSpan((data[offset + 3]), (data[offset + 2]), 0);
			timeZoneData.Close1 = new TimeSpan(data[offset + 5], data[offset + 4], 0);

			timeZoneData.IsEnabled2 = EndianBitConverter.Little.ToBoolean(data, offset + 6);
			timeZoneData.Open2 = new TimeSpan(data[offset + 8], data[offset + 7], 0);
			timeZoneData.Close2 = new TimeSpan(data[offset + 10], data[offset + 9], 0);
			// Day code 8 marks a holiday zone and decodes only as F1. In that case DayOfWeek comes
			// back as None, because code 8 falls to the default branch of GetDayOfWeekForVision.
			timeZoneData.TypeOfHolidays = ((data[offset] == 8) ? TypeOfHolidays.F1 : TypeOfHolidays.None);
			return timeZoneData;
		}

		private static TimeSpan GetTime(int time)
		{
			return TimeSpan.FromMinutes(time*15);
		}

		private static byte GetFocusProTime(TimeSpan timeSpan)
		{
			// Inverse of GetTime, truncating toward zero, so 08:40 (520 minutes) gives 34, which
			// decodes back as 08:30.
			return (byte)(timeSpan.TotalMinutes/15);
		}

		/// <summary>
		/// Bit 0 is Monday through bit 6 for Sunday, so 0x1F yields Monday to Friday.
		/// </summary>
		private static DayOfWeekTimeZone GetDayOfWeekForFocusPro(int data)
		{
			var dayOfWeek = DayOfWeekTimeZone.None;
			if ((data & 1) != 0)
			{
				dayOfWeek |= DayOfWeekTimeZone.Monday;
			}
			if ((data & 2) != 0)
			{
				dayOfWeek |= DayOfWeekTimeZone.Tuesday;
			}
			if ((data & 4) != 0)
			{
				dayOfWeek |= DayOfWeekTimeZone.Wednesday;
			}
			if ((data & 8) != 0)
			{
				dayOfWeek |= DayOfWeekTimeZone.Thursday;
			}
			if ((data & 16) != 0)
			{
				dayOfWeek |= DayOfWeekTimeZone.Friday;
			}
			if ((data & 32) != 0)
			{
				dayOfWeek |= DayOfWeekTimeZone.Saturday;
			}
			if ((data & 64) != 0)
			{
				dayOfWeek |= DayOfWeekTimeZone.Sunday;
			}
			return dayOfWeek;
		}

		/// <summary>
		/// Only codes 1 to 7 map to a day, and each maps to a single day.
		/// </summary>
		private static DayOfWeekTimeZone GetDayOfWeekForVision(ushort data)
		{
			switch (data)
			{
				case 1:
					return DayOfWeekTimeZone.Monday;
				case 2:
					return DayOfWeekTimeZone.Tuesday;
				case 3:
					return DayOfWeekTimeZone.Wednesday;
				case 4:
					return DayOfWeekTimeZone.Thursday;
				case 5:
					return DayOfWeekTimeZone.Friday;
				case 6:
					return DayOfWeekTimeZone.Saturday;
				case 7:
					return DayOfWeekTimeZone.Sunday;
				default:
					return DayOfWeekTimeZone.None;
			}
		}

		private static TypeOfHolidays GetTypeOfHolidays(bool F1, bool F2, bool F3, bool F4)
		{
			var typeOfHoliday = TypeOfHolidays.None;
			if (F1)
			{
				typeOfHoliday = typeOfHoliday | TypeOfHolidays.F1;
			}
			if (F2)
			{
				typeOfHoliday = typeOfHoliday | TypeOfHolidays.F2;
			}
			if (F3)
			{
				typeOfHoliday = typeOfHoliday | TypeOfHolidays.F3;
			}
			if (F4)
			{
				typeOfHoliday = typeOfHoliday | TypeOfHolidays.F4;
			}
			return typeOfHoliday;
		}

		public void CopyToVision(byte[] data, int offset)
		{
			// The Vision record needs 11 bytes from offset.
			if (offset + 11 > data.Length)
			{
				throw new ArgumentException("Data array is not big enough");
			}

			// Any holiday flag takes precedence over the day and writes code 8. Because decoding
			// reads code 8 as F1 only, F2 to F4 do not survive a round trip.
			if (TypeOfHolidays != TypeOfHolidays.None)
			{
				data[offset++] = 0x08;
			}
			else
			{
				// DayOfWeek must be exactly one day. A combined mask or None throws here, before
				// any byte has been written.
				switch (DayOfWeek)
				{
					case DayOfWeekTimeZone.Monday:
						data[offset++] = 0x01;
						break;
					case DayOfWeekTimeZone.Tuesday:
						data[offset++] = 0x02;
						break;
					case DayOfWeekTimeZone.Wednesday:
						data[offset++] = 0x03;
						break;
					case DayOfWeekTimeZone.Thursday:
						data[offset++] = 0x04;
						break;
					case DayOfWeekTimeZone.Friday:
						data[offset++] = 0x05;
						break;
					case DayOfWeekTimeZone.Saturday:
						data[offset++] = 0x06;
						break;
					case DayOfWeekTimeZone.Sunday:
						data[offset++] = 0x07;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			EndianBitConverter.Little.CopyBytes(IsEnabled, data, offset++);

			// Only the Minutes and Hours components are stored, minute byte first to match the
			// decoder. Whole days in a TimeSpan are dropped.
			data[offset++] = (byte)Open1.Minutes;
			data[offset++] = (byte)Open1.Hours;

			data[offset++] = (byte)Close1.Minutes;
			data[offset++] = (byte)Close1.Hours;

			EndianBitConverter.Little.CopyBytes(IsEnabled2, data, offset++);

			data[offset++] = (byte)Open2.Minutes;
			data[offset++] = (byte)Open2.Hours;

			data[offset++] = (byte)Close2.Minutes;
			data[offset] = (byte)Close2.Hours;
		}

		/// <summary>
		/// Writes five bytes from offset, mirroring GetTimeZoneDataForFocusPro; byte 0 is cleared
		/// first so the weekday bits can be ORed in.
		/// </summary>
		public void CopyToFocusPro(byte[] data, int offset)
		{
			data[offset] = 0;
			if ((DayOfWeek & DayOfWeekTimeZone.Monday) != 0)
			{
				data[offset] |= 0x01;
			}
			if ((DayOfWeek & DayOfWeekTimeZone.Tuesday) != 0)
			{
				data[offset] |= 0x02;
			}
			if ((DayOfWeek & DayOfWeekTimeZone.Wednesday) != 0)
			{
				data[offset] |= 0x04;
			}
			if ((DayOfWeek & DayOfWeekTimeZone.Thursday) != 0)
			{
				data[offset] |= 0x08;
			}
			if ((DayOfWeek & DayOfWeekTimeZone.Friday) != 0)
			{
				data[offset] |= 0x10;
			}
			if ((DayOfWeek & DayOfWeekTimeZone.Saturday) != 0)
			{
				data[offset] |= 0x20;
			}
			if ((DayOfWeek & DayOfWeekTimeZone.Sunday) != 0)
			{
				data[offset] |= 0x40;
			}

			// Each flag is ORed into data[offset] after the pre-increment write of the time before
			// it. So F1 marks the day byte, F2 the Open1 byte, F3 the Close1 byte and F4 the Open2
			// byte.
			if ((TypeOfHolidays & TypeOfHolidays.F1) != 0)
			{
				data[offset] |= 0x80; // MSB
			}

			data[++offset] = GetFocusProTime(Open1);

			if ((TypeOfHolidays & TypeOfHolidays.F2) != 0)
			{
				data[offset] |= 0x80; // MSB
			}

			data[++offset] = GetFocusProTime(Close1);

			if ((TypeOfHolidays & TypeOfHolidays.F3) != 0)
			{
				data[offset] |= 0x80; // MSB
			}

			data[++offset] = GetFocusProTime(Open2);

			if ((TypeOfHolidays & TypeOfHolidays.F4) != 0)
			{
				data[offset] |= 0x80; // MSB
			}

			data[++offset] = GetFocusProTime(Close2);

			// IsEnabled goes into the top bit of the Close2 byte, while IsEnabled2 is not written
			// at all. This relies on the 15-minute counts of valid times staying below 0x80.
			if (IsEnabled)
			{
				data[offset] |= 0x80; // MSB
			}
		}

		/// <summary>
		/// Equality ignores the times of a disabled interval, so two zones that differ only there
		/// compare equal. GetHashCode also ignores the times of a disabled interval.
		/// </summary>
		private static bool Compare(TimeZoneData source, TimeZoneData dest)
		{
			// Two null references compare equal, and null never equals a non-null zone.
			if (ReferenceEquals(source, null))
				return ReferenceEquals(dest, null);

			if (ReferenceEquals(dest, null))
				return false;

			if ((source.DayOfWeek) != (dest.DayOfWeek))
				return false;

			if ((source.TypeOfHolidays) != (dest.TypeOfHolidays))
				return false;

			if (source.IsEnabled != dest.IsEnabled)
				return false;

			if (source.IsEnabled2 != dest.IsEnabled2)
				return false;

			// The enable flags are already known to match here, so checking only the source's
			// flags keeps the comparison symmetric.
			if (source.IsEnabled)
			{
				if (source.Open1 != dest.Open1)
					return false;
				if (source.Close1 != dest.Close1)
					return false;
			}

			if (source.IsEnabled2)
			{
				if (source.Open2 != dest.Open2)
					return false;
				if (source.Close2 != dest.Close2)
					return false;
			}

			return true;
		}

		public override bool Equals(object obj)
		{
			// Equals, == and != all delegate to Compare, so all three treat disabled interval
			// times the same way.
			return obj is TimeZoneData && Compare(this, obj as TimeZoneData);
		}

		public static bool operator !=(TimeZoneData timeZoneData1, TimeZoneData timeZoneData2)
		{
			return !Compare(timeZoneData1, timeZoneData2);
		}

		public static bool operator ==(TimeZoneData timeZoneData1, TimeZoneData timeZoneData2)
		{
			return Compare(timeZoneData1, timeZoneData2);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The fields hashed, and the condition for each, match Compare, so equal zones
				// hash equally. The unchecked block lets the multiply by 31 wrap on overflow.
				var hash = DayOfWeek.GetHashCode();
				hash = hash*31 + TypeOfHolidays.GetHashCode();
				hash = hash*31 + IsEnabled.GetHashCode();
				hash = hash*31 + IsEnabled2.GetHashCode();
				if (IsEnabled)
				{
					hash = hash*31 + Open1.GetHashCode();
					hash = hash*31 + Close1.GetHashCode();
				}
				if (IsEnabled2)
				{
					hash = hash*31 + Open2.GetHashCode();
					hash = hash*31 + Close2.GetHashCode();
				}
				return hash;
			}
		}
	}
}
