using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;


namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles
{
	/// <summary>
	/// Read and write a TimeProfile. 
	/// </summary>
	public abstract class FocusProTimeProfileXmlSerializer : EntityXmlSerializer, IFocusProTimeProfileXmlSerializer
	{
		/// <summary>
		/// Specifies how many Time zones each time profile has.
		/// </summary>
		public const short TimeZonesCapacity = 12;

		/// <summary>
		/// Specify the label of the Monday.
		/// </summary>
		public const string MondayLabel = "Monday";

		/// <summary>
		/// Specify the label of the TUESDAY.
		/// </summary>
		public const string TuesdayLabel = "Tuesday";

		/// <summary>
		/// Specify the label of the Wednesday.
		/// </summary>
		public const string WednesdayLabel = "Wednesday";

		/// <summary>
		/// Specify the label of the Thursday.
		/// </summary>
		public const string ThursdayLabel = "Thursday";

		/// <summary>
		/// Specify the label of the Friday.
		/// </summary>
		public const string FridayLabel = "Friday";

		/// <summary>
		/// Specify the label of the Saturday.
		/// </summary>
		public const string SaturdayLabel = "Saturday";

		/// <summary>
		/// Specify the label of the Sunday.
		/// </summary>
		public const string SundayLabel = "Sunday";

		/// <summary>
		/// Specify the label of the Free1 day.
		/// </summary>
		public const string Free1Label = "Free1";

		/// <summary>
		/// Specify the label of the Free2 day.
		/// </summary>
		public const string Free2Label = "Free2";

		/// <summary>
		/// Specify the label of the Free3 day.
		/// </summary>
		public const string Free3Label = "Free3";

		/// <summary>
		/// Specify the label of the Free4 day.
		/// </summary>
		public const string Free4Label = "Free4";

		/// <summary>
		/// The string which stands for inactive time zone state.
		/// </summary>
		public const string TimeZoneStateInactive = "Inactive";

		/// <summary>
		/// The string which stands for ToBeDefined time zone state.
		/// </summary>
		public const string TimeZoneStateToBeDefined = "ToBeDefined";

		/// <summary>
		/// The string which stands for Forbidden time zone state.
		/// </summary>
		public const string TimeZoneStateForbidden = "Forbidden";

		/// <summary>
		/// The string which stands for Limited time zone state.
		/// </summary>
		public const string TimeZoneStateLimited = "Limited";

		/// <summary>
		/// The string which stands for Unlimited time zone state.
		/// </summary>
		public const string TimeZoneStateUnlimited = "Unlimited";

		/// <summary>
		/// Gets the xml identifier attribute for the node.
		/// </summary>
		private readonly XName xId = XName.Get("idx");

		/// <summary>
		/// Gets the xml time profile name element.
		/// </summary>
		internal readonly XName XName = XName.Get("Name", Namespace);

		/// <summary>
		/// Gets the xml time profile description element.
		/// </summary>
		internal readonly XName XDescription = XName.Get("Description", Namespace);

		/// <summary>
		/// Gets the xml time profile time zones collection element.
		/// </summary>
		internal readonly XName XTimeZones = XName.Get("TimeZones", Namespace);

		/// <summary>
		/// Gets the xml time profile time zone element.
		/// </summary>
		internal readonly XName XTimeZone = XName.Get("TimeZone", Namespace);

		/// <summary>
		/// Gets the xml time profile time range1 element.
		/// </summary>
		internal readonly XName XTimeRange1 = XName.Get("Time1Range", Namespace);

		/// <summary>
		/// Gets the xml time profile time range 2 element.
		/// </summary>
		internal readonly XName XTimeRange2 = XName.Get("Time2Range", Namespace);

		/// <summary>
		/// Gets the xml time profile time range 3 element.
		/// </summary>
		private readonly XName xTimeRange3 = XName.Get("Time3Range", Namespace);

		/// <summary>
		/// Gets the xml time zone day element.
		/// </summary>
		internal readonly XName XTimeZoneDay = XName.Get("TimeZoneDay", Namespace);

		/// <summary>
		/// Gets the xml time zone state element.
		/// </summary>
		private readonly XName xTimeZoneState = XName.Get("State", Namespace);

		/// <summary>
		/// Gets the xml time profile time range start time element.
		/// </summary>
		internal readonly XName XStartTime = XName.Get("Start", Namespace);

		/// <summary>
		/// Gets the xml time profile time range time element.
		/// </summary>
		internal readonly XName XEndTime = XName.Get("End", Namespace);

		/// <summary>
		/// Initializes a new instance of the <see cref="FocusProTimeProfileXmlSerializer"/> class.
		/// </summary>
		protected FocusProTimeProfileXmlSerializer()
		{
		}

		/// <summary>
		/// Gets the name of the collection element.
		/// </summary>
		public abstract XName CollectionElementName { get; }

		/// <summary>
		/// Gets or sets the active philosophy.
		/// </summary>
		/// <value>The active philosophy.</value>
		protected Philosophy ActivePhilosophy { get; private set; }

		/// <summary>
		/// Sets the philosophy.
		/// </summary>
		/// <param name="philosophy">The philosophy.</param>
		public void SetPhilosophy(Philosophy philosophy)
		{
			// Must be called before ReadEntity, because CreateTimeProfile in derived classes picks
			// the concrete profile type from this value.
			this.ActivePhilosophy = philosophy;
		}

		/// <summary>
		/// Gets the Id.
		/// </summary>
		/// <param name="timeProfileElement">a time profile element containing data.</param>
		/// <returns>An integer which holds the Id.</returns>
		public int GetId(XElement timeProfileElement)
		{
			// Throws if the "idx" attribute is missing or not an integer; the attribute has no
			// namespace, unlike the child elements.
			return int.Parse(timeProfileElement.Attribute(this.xId).Value);
		}

		/// <summary>
		/// Read a TimeProfile model entity from a xml tree.
		/// </summary>
		/// <param name="element">The element that represents the model that shall be read.</param>
		/// <returns>The TimeProfile entity that was read.</returns>
		public TimeProfile ReadEntity(XElement element)
		{
			// The profile comes from the derived class so that its zone limit matches the active
			// philosophy.
			var timeProfile = this.CreateTimeProfile();
			// Name is capped at 64 characters and description at 256, as passed to
			// GetChildElementValue.
			timeProfile.Name = this.GetChildElementValue(element, this.XName, 64);
			timeProfile.Description = this.GetChildElementValue(element, this.XDescription, 256);

			// A missing TimeZones element is accepted and yields a profile with no zones read,
			// which then gets only the required ones added.
			var timeZonesElement = element.Element(this.XTimeZones);
			if (timeZonesElement != null)
			{
				foreach (var timeZoneElement in timeZonesElement.Elements(this.XTimeZone))
				{
					timeProfile.TimeZones.Add(this.ReadTimeZone(timeZoneElement));
				}
			}

			// Validation runs on the zones as read from the file, before any required zones are
			// added, so the file's own content must already be valid.
			if (!timeProfile.IsValidTimeProfile())
			{
				throw new InvalidDataException("TimeProfile data in xml are not valid.");
			}

			// Adding zones after validation means the added ones are never checked by
			// IsValidTimeProfile.
			this.AddRequiredTimeZones(timeProfile);
			return timeProfile;
		}

		/// <summary>
		/// Write a TimeProfile model entity to a xml tree.
		/// </summary>
		/// <param name="entity">Entity that's written.</param>
		/// <returns>a xml element holding the model metadata.</returns>
		public XElement WriteEntity(TimeProfile entity)
		{
			var timeProfileElement = new XElement(this.ElementName);
			// The id is written with XIdx, while GetId reads the attribute named by xId.
			timeProfileElement.SetAttributeValue(this.XIdx, entity.Id);

			timeProfileElement.Add(new XElement(this.XName, entity.Name));
			timeProfileElement.Add(new XElement(this.XDescription, entity.Description));
			// Without a zone collection the element has no TimeZones child at all, not an empty
			// one.
			if (entity.TimeZones == null)
			{
				return timeProfileElement;
			}

			var timeZonesElement = new XElement(this.XTimeZones);
			foreach (var timeZone in entity.TimeZones)
			{
				// Inactive and ToBeDefined zones, and Forbidden zones with no active day, are not
				// exported; on import AddRequiredTimeZones recreates placeholders for them.
				if (!this.ShouldBeDisplayedOnGui(timeZone))
				{
					continue;
				}

				var timeZoneElement = new XElement(this.XTimeZone);
				this.WriteTimeZoneDays(timeZoneElement, timeZone);

				// A null range is omitted; ReadTimeZone turns a missing range back into a default
				// TimeRange, so null does not survive a round trip.
				if (timeZone.Time1 != null)
				{
					timeZoneElement.Add(this.WriteTimeRange(timeZone.Time1, this.XTimeRange1));
				}

				if (timeZone.Time2 != null)
				{
					timeZoneElement.Add(this.WriteTimeRange(timeZone.Time2, this.XTimeRange2));
				}

				if (timeZone.Time3 != null)
				{
					timeZoneElement.Add(this.WriteTimeRange(timeZone.Time3, this.xTimeRange3));
				}

				// Throws ArgumentException for a state id outside the five known states, which
				// aborts the whole export.
				var timeZoneState = this.ConvertTimeZoneStateToXML(timeZone.TimeZoneStateId);
				timeZoneElement.Add(new XElement(this.xTimeZoneState, timeZoneState));

				timeZonesElement.Add(timeZoneElement);
			}

			timeProfileElement.Add(timeZonesElement);
			return timeProfileElement;
		}

		/// <summary>
		/// Creates the time profile.
		/// </summary>
		/// <returns>A created Time Profile.</returns>
		protected abstract TimeProfile CreateTimeProfile();

		/// <summary>
		/// Days are written as repeated TimeZoneDay elements in a fixed order, one per active day;
		/// a zone with no active day gets none.
		/// </summary>
		private void WriteTimeZoneDays(XElement timezoneNode, TimeZone timezone)
		{
			if (timezone.MondayActive)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, MondayLabel));
			}

			if (timezone.TuesdayActive)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, TuesdayLabel));
			}

			if (timezone.WednesdayActive)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, WednesdayLabel));
			}

			if (timezone.ThursdayActive)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, ThursdayLabel));
			}

			if (timezone.FridayActive)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, FridayLabel));
			}

			if (timezone.SaturdayActive)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, SaturdayLabel));
			}

			if (timezone.SundayActive)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, SundayLabel));
			}

			if (timezone.Free1Active)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, Free1Label));
			}

			if (timezone.Free2Active)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, Free2Label));
			}

			if (timezone.Free3Active)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, Free3Label));
			}

			if (timezone.Free4Active)
			{
				timezoneNode.Add(new XElement(this.XTimeZoneDay, Free4Label));
			}
		}

		#region Add Required TimeZones

		/// <summary>
		/// Order matters: the forbidden zone is added first so that the ToBeDefined check sees the
		/// updated count, and inactive zones fill what remains last.
		/// </summary>
		private void AddRequiredTimeZones(TimeProfile timeProfile)
		{
			// make sure that the required time zones are available
			if (!timeProfile.TimeZones.Any(tz => tz.TimeZoneStateId == TimeZoneState.Forbidden))
			{
				// there's missing a forbidden time zone
				var forbiddenTimeZone = new TimeZone
				{
					TimeZoneStateId = TimeZoneState.Forbidden,
					Time1 = new TimeRange(),
					Time2 = new TimeRange(),
					Time3 = new TimeRange(),
				};
				timeProfile.TimeZones.Add(forbiddenTimeZone);
			}

			// At most one ToBeDefined zone is added, and only when a slot is left below
			// TimeZonesCountMax; none is added if the profile is already full.
			if (timeProfile.TimeZones.Count < timeProfile.TimeZonesCountMax)
			{
				// there's missing a to be defined time zone
				var unlimitedTimeZone = new TimeZone
				{
					TimeZoneStateId = TimeZoneState.ToBeDefined,
					// but it's necessary to give the time zone some usable values:
					Time1 = new TimeRange { EndTime = TimeRange.MaximumTime },
					Time2 = new TimeRange(),
					Time3 = new TimeRange()
				};

				// Time1 runs from the default start to TimeRange.MaximumTime, so the placeholder
				// covers the whole day.
				timeProfile.TimeZones.Add(unlimitedTimeZone);
			}

			timeProfile.AddInactiveTimeZones();
		}
		#endregion

		/// <summary>
		/// Should be displayed on gui if is active, or forbidden with at least one active day.
		/// </summary>
		/// <param name="timeZone">The time zone.</param>
		/// <returns>True if the time zone is written.</returns>
		private bool ShouldBeDisplayedOnGui(TimeZone timeZone)
		{
			// Forbidden zones are kept only when at least one of the eleven day flags is set;
			// Limited and Unlimited zones are always kept.
			return timeZone.TimeZoneStateId != TimeZoneState.Inactive
				&& timeZone.TimeZoneStateId != TimeZoneState.ToBeDefined
				&& (timeZone.TimeZoneStateId != TimeZoneState.Forbidden
					|| timeZone.MondayActive || timeZone.TuesdayActive || timeZone.WednesdayActive
					|| timeZone.ThursdayActive || timeZone.FridayActive || timeZone.SaturdayActive
					|| timeZone.SundayActive || timeZone.Free1Active || timeZone.Free2Active
					|| timeZone.Free3Active || timeZone.Free4Active);
		}

		#region TimeZone Methods

		private TimeZone ReadTimeZone(XElement element)
		{
			// The State element is required: an unknown or missing value makes
			// GetTimeZoneStateIdFromXml throw.
			var timeZoneState = this.GetChildElementValue(element, this.xTimeZoneState, -1);
			var timeRange1Element = element.Element(this.XTimeRange1);
			var timeRange2Element = element.Element(this.XTimeRange2);
			var timeRange3Element = element.Element(this.xTimeRange3);

			var timeZone = new TimeZone
			{
				TimeZoneStateId = this.GetTimeZoneStateIdFromXml(timeZoneState),
				Time1 = timeRange1Element == null ? new TimeRange() : this.ReadTimeRange(timeRange1Element),
				Time2 = timeRange2Element == null ? new TimeRange() : this.ReadTimeRange(timeRange2Element),
				Time3 = timeRange3Element == null ? new TimeRange() : this.ReadTimeRange(timeRange3Element)
			};

			// Day flags start from the TimeZone defaults; only listed days are set to true.
			var timeZoneDays = element.Elements(this.XTimeZoneDay);
			SetTimeZoneDays(timeZone, timeZoneDays);

			return timeZone;
		}

		/// <summary>
		/// Matching is ordinal and case-sensitive; unknown labels are ignored and duplicates just
		/// set the same flag again.
		/// </summary>
		private static void SetTimeZoneDays(TimeZone tz, IEnumerable<XElement> timeZoneDayNodes)
		{
			foreach (var day in timeZoneDayNodes)
			{
				if (day.Value.Equals(MondayLabel, StringComparison.Ordinal))
				{
					tz.MondayActive = true;
				}
				else if (day.Value.Equals(TuesdayLabel, StringComparison.Ordinal))
				{
					tz.TuesdayActive = true;
				}
				else if (day.Value.Equals(WednesdayLabel, StringComparison.Ordinal))
				{
					tz.WednesdayActive = true;
				}
				else if (day.Value.Equals(ThursdayLabel, StringComparison.Ordinal))
				{
					tz.ThursdayActive = true;
				}
				else if (day.Value.Equals(FridayLabel, StringComparison.Ordinal))
				{
					tz.FridayActive = true;
				}
				else if (day.Value.Equals(SaturdayLabel, StringComparison.Ordinal))
				{
					tz.SaturdayActive = true;
				}
				else if (day.Value.Equals(SundayLabel, StringComparison.Ordinal))
				{
					tz.SundayActive = true;
				}
				else if (day.Value.Equals(Free1Label, StringComparison.Ordinal))
				{
					tz.Free1Active = true;
				}
				else if (day.Value.Equals(Free2Label, StringComparison.Ordinal))
				{
					tz.Free2Active = true;
				}
				else if (day.Value.Equals(Free3Label, StringComparison.Ordinal))
				{
					tz.Free3Active = true;
				}
				else if (day.Value.Equals(Free4Label, StringComparison.Ordinal))
				{
					tz.Free4Active = true;
				}
			}
		}

		private TimeRange ReadTimeRange(XElement element)
		{
			// Start and End are parsed with TimeSpan.Parse and throw FormatException on bad text,
			// e.g. "08:30:00" gives 8 h 30 min.
			var timeRangeStart = this.ParseTimeSpan(this.GetChildElementValue(element, this.XStartTime, -1));
			var timeRangeEnd = this.ParseTimeSpan(this.GetChildElementValue(element, this.XEndTime, -1));

			return new TimeRange { StartTime = timeRangeStart, EndTime = timeRangeEnd };
		}

		private XElement WriteTimeRange(TimeRange timeRange, XName xNameArg)
		{
			var timeRangeElement = new XElement(xNameArg);
			timeRangeElement.Add(new XElement(this.XStartTime, this.GetTimeSpan(timeRange.StartTime)));
			timeRangeElement.Add(new XElement(this.XEndTime, this.GetTimeSpan(timeRange.EndTime)));

			return timeRangeElement;
		}

		internal override TimeSpan ParseTimeSpan(string time)
		{
			return TimeSpan.Parse(time);
		}

		private string GetTimeSpan(TimeSpan timeSpan)
		{
			// The default TimeSpan format, e.g. "08:30:00", is what ParseTimeSpan reads back.
			return timeSpan.ToString();
		}

		/// <summary>
		/// Comparison is exact and case-sensitive against the state constants; any other text
		/// throws.
		/// </summary>
		private int GetTimeZoneStateIdFromXml(string xmlValue)
		{
			switch (xmlValue)
			{
				case TimeZoneStateInactive:
					return TimeZoneState.Inactive;

				case TimeZoneStateToBeDefined:
					return TimeZoneState.ToBeDefined;

				case TimeZoneStateForbidden:
					return TimeZoneState.Forbidden;

				case TimeZoneStateLimited:
					return TimeZoneState.Limited;

				case TimeZoneStateUnlimited:
					return TimeZoneState.Unlimited;

				default:
					throw new ArgumentException(nameof(xmlValue));
			}
		}

		/// <summary>
		/// The reverse of GetTimeZoneStateIdFromXml; both switches must be kept in step when a
		/// state is added.
		/// </summary>
		private string ConvertTimeZoneStateToXML(int timeZoneStateId)
		{
			switch (timeZoneStateId)
			{
				case TimeZoneState.Inactive:
					return TimeZoneStateInactive;

				case TimeZoneState.ToBeDefined:
					return TimeZoneStateToBeDefined;

				case TimeZoneState.Forbidden:
					return TimeZoneStateForbidden;

				case TimeZoneState.Limited:
					return TimeZoneStateLimited;

				case TimeZoneState.Unlimited:
					return TimeZoneStateUnlimited;

				default:
					throw new ArgumentException("xmlValue");
			}
		}
		#endregion
	}
}
