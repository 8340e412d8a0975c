/*
 * Builds a StandardAndFocusMediumTimeProfile from one XML element, reading its name, its
 * description and up to two time ranges for each weekday and for a free day. A day is taken only
 * when its first flag child equals "1", and its second range is read only when its second flag
 * also equals "1". AddTimeZone merges days whose first and second ranges are identical into one
 * shared TimeZone and marks each such day active on it. ReadEntity then adds the profile's
 * forbidden zone and inactive zones, and throws InvalidDataException if the entity's own
 * validation rejects the result.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;

#endregion Usings

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles.StandardFocus
{
    /// <summary>
    /// Allows xml structure to be deserialized to entity. Mostly from xml file to database
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MediumTimeProfileXmlSerializer : EntityXmlSerializer, IMediumTimeProfileXmlSerializer
    {
        #region Fields

        /// <summary>
        /// Element name that ElementName returns. XName equality includes the namespace, so a child
        /// element with the same local name in another namespace does not match any of the names
        /// below.
        /// </summary>
        private readonly XName elementName = XName.Get("MediaTimeProfile"                      , "http://www.vendor.example/EasyAccess");
        /// <summary>
        /// Name and description children, read once each at the start of ReadEntity.
        /// </summary>
        internal readonly XName XMediaTimeProfileName           = XName.Get("MediaZeitprofilName"        , "http://www.vendor.example/EasyAccess");
        internal readonly XName XMediaTimeProfileDescription    = XName.Get("MediaZeitprofilBeschreibung", "http://www.vendor.example/EasyAccess");

        #region Monday

        /// <summary>
        /// Each day uses six names in the same order: flag, start and stop of the first range, then
        /// flag, start and stop of the second range. Every day region below repeats this pattern
        /// with a different day code.
        /// </summary>
        internal readonly XName XMondayIsActive1  = XName.Get("KE_Mo_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XMondayStartDate1 = XName.Get("KE_Mo_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XMondayStopDate1  = XName.Get("KE_Mo_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XMondayIsActive2  = XName.Get("KE_Mo_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XMondayStartDate2 = XName.Get("KE_Mo_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XMondayStopDate2  = XName.Get("KE_Mo_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #region Tuesday

        internal readonly XName XTuesdayIsActive1  = XName.Get("KE_Di_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XTuesdayStartDate1 = XName.Get("KE_Di_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XTuesdayStopDate1  = XName.Get("KE_Di_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XTuesdayIsActive2  = XName.Get("KE_Di_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XTuesdayStartDate2 = XName.Get("KE_Di_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XTuesdayStopDate2  = XName.Get("KE_Di_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #region Wednesday

        internal readonly XName XWednesdayIsActive1  = XName.Get("KE_Mi_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XWednesdayStartDate1 = XName.Get("KE_Mi_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XWednesdayStopDate1  = XName.Get("KE_Mi_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XWednesdayIsActive2  = XName.Get("KE_Mi_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XWednesdayStartDate2 = XName.Get("KE_Mi_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XWednesdayStopDate2  = XName.Get("KE_Mi_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #region Thursday

        internal readonly XName XThursdayIsActive1 = XName.Get("KE_Do_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XThursdayStartDate1 = XName.Get("KE_Do_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XThursdayStopDate1  = XName.Get("KE_Do_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XThursdayIsActive2  = XName.Get("KE_Do_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XThursdayStartDate2 = XName.Get("KE_Do_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XThursdayStopDate2  = XName.Get("KE_Do_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #region Friday

        internal readonly XName XFridayIsActive1  = XName.Get("KE_Fr_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XFridayStartDate1 = XName.Get("KE_Fr_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XFridayStopDate1  = XName.Get("KE_Fr_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XFridayIsActive2  = XName.Get("KE_Fr_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XFridayStartDate2 = XName.Get("KE_Fr_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XFridayStopDate2  = XName.Get("KE_Fr_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #region Saturday

        internal readonly XName XSaturdayIsActive1  = XName.Get("KE_Sa_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSaturdayStartDate1 = XName.Get("KE_Sa_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSaturdayStopDate1  = XName.Get("KE_Sa_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSaturdayIsActive2  = XName.Get("KE_Sa_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSaturdayStartDate2 = XName.Get("KE_Sa_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSaturdayStopDate2  = XName.Get("KE_Sa_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #region Sunday

        internal readonly XName XSundayIsActive1  = XName.Get("KE_So_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSundayStartDate1 = XName.Get("KE_So_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSundayStopDate1  = XName.Get("KE_So_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSundayIsActive2  = XName.Get("KE_So_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSundayStartDate2 = XName.Get("KE_So_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly XName XSundayStopDate2  = XName.Get("KE_So_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #region Free

        /// <summary>
        /// This group is read last in ReadEntity and feeds Day.Free1, not a weekday.
        /// </summary>
        internal readonly  XName XFreeIsActive1  = XName.Get("KE_Fe_Bereich1" , "http://www.vendor.example/EasyAccess");
        internal readonly  XName XFreeStartDate1 = XName.Get("KE_Fe_ZeitVon1" , "http://www.vendor.example/EasyAccess");
        internal readonly  XName XFreeStopDate1  = XName.Get("KE_Fe_ZeitBis1" , "http://www.vendor.example/EasyAccess");
        internal readonly  XName XFreeIsActive2  = XName.Get("KE_Fe_Bereich2" , "http://www.vendor.example/EasyAccess");
        internal readonly  XName XFreeStartDate2 = XName.Get("KE_Fe_ZeitVon2" , "http://www.vendor.example/EasyAccess");
        internal readonly  XName XFreeStopDate2  = XName.Get("KE_Fe_ZeitBis2" , "http://www.vendor.example/EasyAccess");

        #endregion

        #endregion Fields

        #region Properties

        /// <summary>
        /// Overrides the base property, so callers get the MediaTimeProfile name in the vendor
        /// namespace.
        /// </summary>
        public override XName ElementName
        {
            get
            {
                return elementName;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns the entity typed as MediumTimeProfile, but the object is always a
        /// StandardAndFocusMediumTimeProfile. Name and Description pass an extra argument (64 and
        /// 256). The flag and time children use the two-argument overload.
        /// </summary>
        public MediumTimeProfile ReadEntity(XElement element)
        {

            var entity = new StandardAndFocusMediumTimeProfile();
            entity.Name = GetChildElementValue(element, XMediaTimeProfileName, 64);
            entity.Description = GetChildElementValue(element, XMediaTimeProfileDescription, 256);

            // A fresh collection, so the Add calls near the end start from an empty TimeZones
            // list.
            entity.TimeZones = new Collection<Data.Model.TimeProfiles.TimeZone>();

            // tp refers to the same object as entity. Everything added through tp ends up on the
            // returned profile.
            StandardAndFocusMediumTimeProfile tp = entity;    
            // Day zones are collected here first, so AddTimeZone searches only day-driven zones
            // for a match, never the forbidden or inactive zones added later.
            var tzs = new List<Data.Model.TimeProfiles.TimeZone>();

            // Only the exact string "1" enables a day. Any other value leaves the day out of tzs,
            // and then its second flag and times are not read at all.
            if (GetChildElementValue(element, XMondayIsActive1) == "1")
            {
                var timeRange1 = ReadTimeRange(element, XMondayStartDate1, XMondayStopDate1);
                // When the second flag is not "1", an empty TimeRange stands in for the second
                // range. It still takes part in the four-way equality test in AddTimeZone. For
                // example, Monday 08:00–12:00 with no second range and Tuesday 08:00–12:00 plus
                // 13:00–17:00 end up in separate zones.
                var timeRange2 = GetChildElementValue(element, XMondayIsActive2) == "1"   ? ReadTimeRange(element, XMondayStartDate2, XMondayStopDate2) : new TimeRange();

                AddTimeZone(Day.Monday, timeRange1, timeRange2, tzs);
            }

            if (GetChildElementValue(element, XTuesdayIsActive1) == "1")
            {
                var timeRange1 = ReadTimeRange(element, XTuesdayStartDate1, XTuesdayStopDate1);
                var timeRange2 = GetChildElementValue(element, XTuesdayIsActive2) == "1"   ? ReadTimeRange(element, XTuesdayStartDate2, XTuesdayStopDate2) : new TimeRange();

                AddTimeZone(Day.Tuesday, timeRange1, timeRange2, tzs);
            }

            if (GetChildElementValue(element, XWednesdayIsActive1) == "1")
            {
                var timeRange1 = ReadTimeRange(element, XWednesdayStartDate1, XWednesdayStopDate1);
                var timeRange2 = GetChildElementValue(element, XWednesdayIsActive2) == "1"   ? ReadTimeRange(element, XWednesdayStartDate2, XWednesdayStopDate2) : new TimeRange();

                AddTimeZone(Day.Wednesday, timeRange1, timeRange2, tzs);
            }

            if (GetChildElementValue(element, XThursdayIsActive1) == "1")
            {
                var timeRange1 = ReadTimeRange(element, XThursdayStartDate1, XThursdayStopDate1);
                var timeRange2 = GetChildElementValue(element, XThursdayIsActive2) == "1"   ? ReadTimeRange(element, XThursdayStartDate2, XThursdayStopDate2) : new TimeRange();

                AddTimeZone(Day.Thursday, timeRange1, timeRange2, tzs);
            }

            if (GetChildElementValue(element, XFridayIsActive1) == "1")
            {
                var timeRange1 = ReadTimeRange(element, XFridayStartDate1, XFridayStopDate1);
                var timeRange2 = GetChildElementValue(element, XFridayIsActive2) == "1"   ? ReadTimeRange(element, XFridayStartDate2, XFridayStopDate2) : new TimeRange();

                AddTimeZone(Day.Friday, timeRange1, timeRange2, tzs);
            }

            if (GetChildElementValue(element, XSaturdayIsActive1) == "1")
            {
                var timeRange1 = ReadTimeRange(element, XSaturdayStartDate1, XSaturdayStopDate1);
                var timeRange2 = GetChildElementValue(element, XSaturdayIsActive2) == "1"   ? ReadTimeRange(element, XSaturdayStartDate2, XSaturdayStopDate2) : new TimeRange();

                AddTimeZone(Day.Saturday, timeRange1, timeRange2, tzs);
            }

            if (GetChildElementValue(element, XSundayIsActive1) == "1")
            {
                var timeRange1 = ReadTimeRange(element, XSundayStartDate1, XSundayStopDate1);
                var timeRange2 = GetChildElementValue(element, XSundayIsActive2) == "1"   ? ReadTimeRange(element, XSundayStartDate2, XSundayStopDate2) : new TimeRange();

                AddTimeZone(Day.Sunday, timeRange1, timeRange2, tzs);
            }

            if (GetChildElementValue(element, XFreeIsActive1)== "1")
            {
                var timeRange1 = ReadTimeRange(element, XFreeStartDate1, XFreeStopDate1);
                var timeRange2 = GetChildElementValue(element, XFreeIsActive2) == "1"   ? ReadTimeRange(element, XFreeStartDate2, XFreeStopDate2) : new TimeRange();

                // The free day uses the same flag rules as the weekdays and is marked on
                // Day.Free1.
                AddTimeZone(Day.Free1, timeRange1, timeRange2, tzs);
            }

            // Zones are copied in order of first creation. The zone created for the earliest
            // active day comes first.
            tzs.ForEach(tz => tp.TimeZones.Add(tz));
            // The forbidden zone is appended after every day zone and is never merged with them.
            tp.TimeZones.Add(tp.CreateForbiddenTimeZone());
            // Runs last, after the day zones and the forbidden zone are already in TimeZones.
            tp.AddInactiveTimeZones();

            // Validation belongs to the entity. On failure nothing is returned, so a caller never
            // receives a profile that failed IsValidTimeProfile.
            if (tp.IsValidTimeProfile() == false)
            {
                throw new InvalidDataException("TimeProfile data in xml are not valid.");
            }

            return tp;
        }

        /// <summary>
        /// Finds a zone in timeZones with the same start and end for both ranges and marks the day
        /// on it, or creates one. Time3 is not compared, and new zones get an empty Time3. A zone
        /// is added only when no match exists, so the list never holds two zones with equal Time1
        /// and Time2. Example: Monday and Wednesday, both 07:00–11:00 with no second range, share
        /// one zone active on both days.
        /// </summary>
        private void AddTimeZone(Day day, TimeRange range1, TimeRange range2, List<Data.Model.TimeProfiles.TimeZone> timeZones)
        {
            // StartTime and EndTime are compared field by field. A zone matches only when all four
            // values are equal.
            var tz = timeZones.FirstOrDefault(t => t.Time1.StartTime == range1.StartTime && t.Time1.EndTime == range1.EndTime && t.Time2.StartTime == range2.StartTime && t.Time2.EndTime == range2.EndTime);

            if (tz == null)
            {
                tz = new Data.Model.TimeProfiles.TimeZone
                {
                    Time1 = range1,
                    Time2 = range2,
                    Time3 = new TimeRange()
                };

                // The day flag is set first and ResetState is called second, and only for a newly
                // created zone, just before it joins the list.
                TimeZoneHelper.SetActive(tz, day, true);
                TimeZoneHelper.ResetState(tz);
                timeZones.Add(tz);
            }
            else
            {
                // The match already has identical ranges, so only the extra day is marked. Time1
                // and Time2 stay unchanged and ResetState is not called again.
                TimeZoneHelper.SetActive(tz, day, true);
            }
        }
        #endregion Methods
    }
}
