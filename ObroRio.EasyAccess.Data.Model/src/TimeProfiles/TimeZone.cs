/*
 * Holds one time zone entry (a state, three time ranges and eleven day flags) and converts it to
 * and from a compact text form. ToString writes a state letter, each range as start and end
 * minutes, and then the flags as 1 or 0. Parse reverses this through ParseTimeRange and clamps
 * times to the TimeRange bounds. TryParse turns any exception from Parse into false, and CopyTo
 * copies the values into another instance.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Text;

namespace ObroRio.EasyAccess.Data.Model.TimeProfiles
{
	/// <summary>
	/// Example text form: Forbidden with 08:00–12:00, 13:00–17:00 and 00:00–00:00 on weekdays only
	/// gives F|0480,0720|0780,1020|0000,0000|1,1,1,1,1,0,0,0,0,0,0.
	/// </summary>
	public class TimeZone : EntityBase
	{
		/// <summary>
		/// Parse splits on these same constants, so changing either one stops strings written
		/// earlier from being read.
		/// </summary>
		private const string EntitySplitter = "|";
		private const string Splitter = ",";

		public TimeRange Time1 { get; set; }

		public TimeRange Time2 { get; set; }

		public TimeRange Time3 { get; set; }

		[ForeignKey("TimeZoneStateId")]
		public TimeZoneState State { get; set; }

		/// <summary>
		/// Parse only ever sets Forbidden or Limited here.
		/// </summary>
		public int TimeZoneStateId { get; set; }

		public bool MondayActive { get; set; }

		public bool TuesdayActive { get; set; }

		public bool WednesdayActive { get; set; }

		public bool ThursdayActive { get; set; }

		public bool FridayActive { get; set; }

		public bool SaturdayActive { get; set; }

		public bool SundayActive { get; set; }

		/// <summary>
		/// Four extra flags that follow Sunday in the text form, at indices 7 to 10.
		/// </summary>
		public bool Free1Active { get; set; }

		public bool Free2Active { get; set; }

		public bool Free3Active { get; set; }

		public bool Free4Active { get; set; }

		/// <summary>
		/// Each range appends its own trailing |, so the flags follow directly after Time3.
		/// </summary>
		public override string ToString()
		{
			var result = new StringBuilder();

			// Only Forbidden gives F. Every other state, including Unlimited and Inactive, is
			// written as A, and Parse reads A back as Limited.
			result.Append(TimeZoneStateId == TimeZoneState.Forbidden ? "F" : "A");
			result.Append(EntitySplitter);

			result.Append(TimeRangeToStringWithSplitter(Time1));
			result.Append(TimeRangeToStringWithSplitter(Time2));
			result.Append(TimeRangeToStringWithSplitter(Time3));

			result.Append(BoolToStringWithSplitter(MondayActive));
			result.Append(BoolToStringWithSplitter(TuesdayActive));
			result.Append(BoolToStringWithSplitter(WednesdayActive));
			result.Append(BoolToStringWithSplitter(ThursdayActive));
			result.Append(BoolToStringWithSplitter(FridayActive));
			result.Append(BoolToStringWithSplitter(SaturdayActive));
			result.Append(BoolToStringWithSplitter(SundayActive));
			result.Append(BoolToStringWithSplitter(Free1Active));
			result.Append(BoolToStringWithSplitter(Free2Active));
			result.Append(BoolToStringWithSplitter(Free3Active));
			result.Append(BoolToStringWithSplitter(Free4Active));
			// Drops the comma left by Free4Active, leaving exactly eleven comma-separated flags.
			result.Remove(result.Length - 1, 1);

			return result.ToString();
		}

		private static string BoolToStringWithSplitter(bool value)
		{
			return (value ? "1" : "0") + Splitter;
		}

		/// <summary>
		/// Example: 08:00 to 12:00 becomes 0480,0720|.
		/// </summary>
		private static string TimeRangeToStringWithSplitter(TimeRange timeRange)
		{
			var result = new StringBuilder();
			result.Append(TimeSpanToString(timeRange.StartTime));
			result.Append(Splitter);
			result.Append(TimeSpanToString(timeRange.EndTime));
			result.Append(EntitySplitter);
			return result.ToString();
		}

		private static string TimeSpanToString(TimeSpan timeSpan)
		{
			// Math.Round rounds halves to even, so 90.5 minutes gives 0090 and 91.5 gives 0092.
			// Values over 9999 minutes take more digits, and negative values carry a minus sign.
			return Math.Round(timeSpan.TotalMinutes).ToString("0000", CultureInfo.InvariantCulture);
		}

		public static TimeZone Parse(string s)
		{
			return Parse(s, CultureInfo.InvariantCulture);
		}

		public static TimeZone Parse(string s, IFormatProvider provider)
		{
			// Null or empty input yields null rather than an exception, so TryParse reports true
			// with a null result.
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}

			// StringSplitOptions.None keeps empty parts, so a stray trailing | gives six parts and
			// fails the count check.
			var timeZones = s.Split(new[] { EntitySplitter }, StringSplitOptions.None);
			if (timeZones.Length != 5)
			{
				throw new FormatException();
			}

			var result = new TimeZone();

			// parse time zone state
			switch (timeZones[0])
			{
				// State letters are case-sensitive: F maps to Forbidden and A maps to Limited.
				case "F":
					result.TimeZoneStateId = TimeZoneState.Forbidden;
					break;
				case "A":
					result.TimeZoneStateId = TimeZoneState.Limited;
					break;
				default:
					throw new FormatException("Invalid TimeZoneState " + timeZones[0]);
			}

			// parse time ranges
			result.Time1 = ParseTimeRange(timeZones[1]);
			// Ranges are parsed independently, and any failure aborts the whole parse with no
			// partial result.
			result.Time2 = ParseTimeRange(timeZones[2]);
			result.Time3 = ParseTimeRange(timeZones[3]);

			// parse day active
			timeZones = timeZones[4].Split(new[] { Splitter }, StringSplitOptions.None);
			// Seven weekdays plus four free flags; any other count is rejected.
			if (timeZones.Length != 11)
			{
				throw new FormatException();
			}

			for (var i = 0; i < timeZones.Length; i++)
			{
				bool value;
				// Only the exact strings 1 and 0 are accepted, so true or a padded 1 throws.
				switch (timeZones[i])
				{
					case "1":
						value = true;
						break;
					case "0":
						value = false;
						break;
					default:
						throw new FormatException("Invalid day active " + timeZones[i]);
				}

				// The index order must match ToString's append order, from Monday at 0 through
				// Free4Active at 10.
				switch (i)
				{
					case 0:
						result.MondayActive = value;
						break;

					case 1:
						result.TuesdayActive = value;
						break;

					case 2:
						result.WednesdayActive = value;
						break;

					case 3:
						result.ThursdayActive = value;
						break;

					case 4:
						result.FridayActive = value;
						break;

					case 5:
						result.SaturdayActive = value;
						break;

					case 6:
						result.SundayActive = value;
						break;

					case 7:
						result.Free1Active = value;
						break;

					case 8:
						result.Free2Active = value;
						break;

					case 9:
						result.Free3Active = value;
						break;

					case 10:
						result.Free4Active = value;
						break;
				}
			}

			return result;
		}

		private static TimeRange ParseTimeRange(string s)
		{
			var timeRanges = s.Split(new[] { Splitter }, StringSplitOptions.None);
			// The range must have exactly two parts, so 0480 alone or 0480,0720,0800 throws.
			if (timeRanges.Length != 2)
			{
				throw new FormatException();
			}

			// int.Parse throws FormatException on non-digits and OverflowException beyond the int
			// range.
			var result = new TimeRange
				{
					StartTime = TimeSpan.FromMinutes(int.Parse(timeRanges[0], CultureInfo.InvariantCulture)),
					EndTime = TimeSpan.FromMinutes(int.Parse(timeRanges[1], CultureInfo.InvariantCulture))
				};
			// Out-of-range minutes are clamped, not rejected; for example, -0030 parses to -30
			// minutes and becomes TimeRange.MinimumTime.
			if (result.StartTime < TimeRange.MinimumTime)
			{
				result.StartTime = TimeRange.MinimumTime;
			}

			if (result.StartTime > TimeRange.MaximumTime)
			{
				result.StartTime = TimeRange.MaximumTime;
			}

			if (result.EndTime < TimeRange.MinimumTime)
			{
				result.EndTime = TimeRange.MinimumTime;
			}

			if (result.EndTime > TimeRange.MaximumTime)
			{
				result.EndTime = TimeRange.MaximumTime;
			}

			return result;
		}

		/// <summary>
		/// Catches every exception type, so format and overflow errors both give false with a null
		/// result.
		/// </summary>
		public static bool TryParse(string s, IFormatProvider provider, out TimeZone result)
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

		public static bool TryParse(string s, out TimeZone result)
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
		/// Overwrites the target's state, ranges and flags. The ranges are rebuilt from their start
		/// and end values, while State is assigned as the same object.
		/// </summary>
		public void CopyTo(TimeZone timeZone)
		{
			timeZone.TimeZoneStateId = TimeZoneStateId;
			timeZone.State = State;
			timeZone.Time1 = new TimeRange { StartTime = Time1.StartTime, EndTime = Time1.EndTime };
			timeZone.Time2 = new TimeRange { StartTime = Time2.StartTime, EndTime = Time2.EndTime };
			timeZone.Time3 = new TimeRange { StartTime = Time3.StartTime, EndTime = Time3.EndTime };
			timeZone.MondayActive = MondayActive;
			timeZone.TuesdayActive = TuesdayActive;
			timeZone.WednesdayActive = WednesdayActive;
			timeZone.ThursdayActive = ThursdayActive;
			timeZone.FridayActive = FridayActive;
			timeZone.SaturdayActive = SaturdayActive;
			timeZone.SundayActive = SundayActive;
			timeZone.Free1Active = Free1Active;
			timeZone.Free2Active = Free2Active;
			timeZone.Free3Active = Free3Active;
			timeZone.Free4Active = Free4Active;
		}
	}
}
