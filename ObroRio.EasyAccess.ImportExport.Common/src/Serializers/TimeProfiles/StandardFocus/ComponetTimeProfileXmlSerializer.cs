/*
 * Builds a StandardAndFocusComponentTimeProfile from one XML element, while writing is refused
 * with NotSupportedException. ReadEntity walks eight day slots (Monday to Sunday plus the Fe
 * slot), and reads one or two time ranges for each active slot. It passes each day to AddTimeZone,
 * which merges days whose two ranges match exactly into one shared TimeZone. The merged zones are
 * copied into the profile, a forbidden zone and the inactive zones are appended, and the whole
 * profile must pass IsValidTimeProfile or InvalidDataException is thrown.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles.StandardFocus
{
    /// <summary>
    /// Marked for the Standard and Focus philosophies; the import pipeline is expected to
    /// use this serializer only under those.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class ComponetTimeProfileXmlSerializer : EntityXmlSerializer, IComponentTimeProfileXmlSerializer
    {
        /// <summary>
        /// Element name reported through the ElementName override; like every name below, it is
        /// created under Namespace.
        /// </summary>
        private readonly XName elementName = XName.Get("CompTimeProf", Namespace);

        /// <summary>
        /// ReadEntity passes 64 and 256 as the third argument of GetChildElementValue for the name
        /// and description, while every flag read passes -1.
        /// </summary>
        internal readonly XName XCompTimeProfileName                = XName.Get("KompZeitprofilName", Namespace);
        internal readonly XName XCompTimeProfileDescription         = XName.Get("KompZeitprofilBeschreibung", Namespace);

        // Monday
        internal readonly XName XMondayIsActive1                      = XName.Get("ZY_Mo_Bereich1", Namespace);
        /// <summary>
        /// Each day slot has six names: two IsActive flags that ReadEntity compares with the string
        /// "1", and two StartDate/StopDate pairs that are handed to ReadTimeRange.
        /// </summary>
        internal readonly XName XMondayStartDate1                     = XName.Get("ZY_Mo_ZeitVon1", Namespace);
        internal readonly XName XMondayStopDate1                      = XName.Get("ZY_Mo_ZeitBis1", Namespace);
        /// <summary>
        /// The second flag and its pair are read only after the first flag of the same day is "1",
        /// so a day whose first flag is not "1" is skipped even when its second flag is set.
        /// </summary>
        internal readonly XName XMondayIsActive2                      = XName.Get("ZY_Mo_Bereich2", Namespace);
        internal readonly XName XMondayStartDate2                     = XName.Get("ZY_Mo_ZeitVon2", Namespace);
        internal readonly XName XMondayStopDate2                      = XName.Get("ZY_Mo_ZeitBis2", Namespace);

        // Tuesday
        internal readonly XName XTuesdayIsActive1                    = XName.Get("ZY_Di_Bereich1", Namespace);
        internal readonly XName XTuesdayStartDate1                   = XName.Get("ZY_Di_ZeitVon1", Namespace);
        internal readonly XName XTuesdayStopDate1                    = XName.Get("ZY_Di_ZeitBis1", Namespace);
        internal readonly XName XTuesdayIsActive2                    = XName.Get("ZY_Di_Bereich2", Namespace);
        internal readonly XName XTuesdayStartDate2                   = XName.Get("ZY_Di_ZeitVon2", Namespace);
        internal readonly XName XTuesdayStopDate2                    = XName.Get("ZY_Di_ZeitBis2", Namespace);


        // Wednesday
        internal readonly XName XWednesdayIsActive1                  = XName.Get("ZY_Mi_Bereich1", Namespace);
        internal readonly XName XWednesdayStartDate1                 = XName.Get("ZY_Mi_ZeitVon1", Namespace);
        internal readonly XName XWednesdayStopDate1                  = XName.Get("ZY_Mi_ZeitBis1", Namespace);
        internal readonly XName XWednesdayIsActive2                  = XName.Get("ZY_Mi_Bereich2", Namespace);
        internal readonly XName XWednesdayStartDate2                 = XName.Get("ZY_Mi_ZeitVon2", Namespace);
        internal readonly XName XWednesdayStopDate2                  = XName.Get("ZY_Mi_ZeitBis2", Namespace);

        // Thursday
        internal readonly XName XThursdayIsActive1                   = XName.Get("ZY_Do_Bereich1", Namespace);
        internal readonly XName XThursdayStartDate1                  = XName.Get("ZY_Do_ZeitVon1", Namespace);
        internal readonly XName XThursdayStopDate1                   = XName.Get("ZY_Do_ZeitBis1", Namespace);
        internal readonly XName XThursdayIsActive2                   = XName.Get("ZY_Do_Bereich2", Namespace);
        internal readonly XName XThursdayStartDate2                  = XName.Get("ZY_Do_ZeitVon2", Namespace);
        internal readonly XName XThursdayStopDate2                   = XName.Get("ZY_Do_ZeitBis2", Namespace);

        // Friday
        internal readonly XName XFridayIsActive1                     = XName.Get("ZY_Fr_Bereich1", Namespace);
        internal readonly XName XFridayStartDate1                    = XName.Get("ZY_Fr_ZeitVon1", Namespace);
        internal readonly XName XFridayStopDate1                     = XName.Get("ZY_Fr_ZeitBis1", Namespace);
        internal readonly XName XFridayIsActive2                     = XName.Get("ZY_Fr_Bereich2", Namespace);
        internal readonly XName XFridayStartDate2                    = XName.Get("ZY_Fr_ZeitVon2", Namespace);
        internal readonly XName XFridayStopDate2                     = XName.Get("ZY_Fr_ZeitBis2", Namespace);

        // Saturday
        internal readonly XName XSaturdayIsActive1                   = XName.Get("ZY_Sa_Bereich1", Namespace);
        internal readonly XName XSaturdayStartDate1                  = XName.Get("ZY_Sa_ZeitVon1", Namespace);
        internal readonly XName XSaturdayStopDate1                   = XName.Get("ZY_Sa_ZeitBis1", Namespace);
        internal readonly XName XSaturdayIsActive2                   = XName.Get("ZY_Sa_Bereich2", Namespace);
        internal readonly XName XSaturdayStartDate2                  = XName.Get("ZY_Sa_ZeitVon2", Namespace);
        internal readonly XName XSaturdayStopDate2                   = XName.Get("ZY_Sa_ZeitBis2", Namespace);

        // Sunday
        internal readonly XName XSundayIsActive1                     = XName.Get("ZY_So_Bereich1", Namespace);
        internal readonly XName XSundayStartDate1                    = XName.Get("ZY_So_ZeitVon1", Namespace);
        internal readonly XName XSundayStopDate1                     = XName.Get("ZY_So_ZeitBis1", Namespace);
        internal readonly XName XSundayIsActive2                     = XName.Get("ZY_So_Bereich2", Namespace);
        internal readonly XName XSundayStartDate2                    = XName.Get("ZY_So_ZeitVon2", Namespace);
        internal readonly XName XSundayStopDate2                     = XName.Get("ZY_So_ZeitBis2", Namespace);

        // Free
        internal readonly XName XFreeIsActive1                       = XName.Get("ZY_Fe_Bereich1", Namespace);
        /// <summary>
        /// The Fe names form the eighth slot, which ReadEntity records as Day.Free1.
        /// </summary>
        internal readonly XName XFreeStartDate1                      = XName.Get("ZY_Fe_ZeitVon1", Namespace);
        internal readonly XName XFreeStopDate1                       = XName.Get("ZY_Fe_ZeitBis1", Namespace);
        internal readonly XName XFreeIsActive2                       = XName.Get("ZY_Fe_Bereich2", Namespace);
        internal readonly XName XFreeStartDate2                      = XName.Get("ZY_Fe_ZeitVon2", Namespace);
        internal readonly XName XFreeStopDate2                       = XName.Get("ZY_Fe_ZeitBis2", Namespace);

        /// <summary>
        /// Gives the name of the profile element this serializer handles.
        /// </summary>
        public override XName ElementName
        {
            get { return elementName; }
        }

        /// <summary>
        /// Returns the concrete StandardAndFocusComponentTimeProfile typed as ComponentTimeProfile;
        /// the day zones come first in the collection, followed by the forbidden zone and then
        /// whatever AddInactiveTimeZones adds.
        /// </summary>
        public ComponentTimeProfile ReadEntity(XElement element)
        {
            StandardAndFocusComponentTimeProfile tp = new StandardAndFocusComponentTimeProfile();
            // Name and description are read before any zone work, so they are set even on a
            // profile that later fails validation, though that profile is never returned.
            tp.Name        = GetChildElementValue(element, XCompTimeProfileName, 64);
            tp.Description = GetChildElementValue(element, XCompTimeProfileDescription, 256);

            // A fresh collection is assigned here because later lines call Add on tp.TimeZones.
            tp.TimeZones = new System.Collections.ObjectModel.Collection<TimeZone>();
         
            // Merge candidates are collected in this local list and copied only after all days are
            // done, so AddTimeZone's search never sees the forbidden or inactive zones.
            List<TimeZone> timeZones = new List<TimeZone>();

            // Monday
            if (GetChildElementValue(element, XMondayIsActive1, -1) == "1")
            {
                // Once the first flag is "1", the first range is read unconditionally from the
                // day's first StartDate/StopDate pair.
                var range1 = ReadTimeRange(element, XMondayStartDate1, XMondayStopDate1);
                // With both flags "1", e.g. 08:00–12:00 and 13:00–17:00, two real ranges are
                // passed on; if the second flag is absent or not "1", a new TimeRange() is used,
                // and AddTimeZone compares that default value like any other range.
                var range2 = (GetChildElementValue(element, XMondayIsActive2, -1) == "1") ? ReadTimeRange(element, XMondayStartDate2, XMondayStopDate2) : new TimeRange();
                // Monday is processed first, so any zone it creates comes first in the list and
                // later days with the same two ranges join it.
                AddTimeZone(Day.Monday, range1, range2, timeZones);
            }

            // Tuesday
            if (GetChildElementValue(element, XTuesdayIsActive1, -1) == "1")
            {
                var range1 = ReadTimeRange(element, XTuesdayStartDate1, XTuesdayStopDate1);
                var range2 = (GetChildElementValue(element, XTuesdayIsActive2, -1) == "1") ? ReadTimeRange(element, XTuesdayStartDate2, XTuesdayStopDate2) : new TimeRange();
                AddTimeZone(Day.Tuesday, range1, range2, timeZones);
            }

            // Wednesday
            if (GetChildElementValue(element, XWednesdayIsActive1, -1) == "1")
            {
                var range1 = ReadTimeRange(element, XWednesdayStartDate1, XWednesdayStopDate1);
                var range2 = (GetChildElementValue(element, XWednesdayIsActive2, -1) == "1") ? ReadTimeRange(element, XWednesdayStartDate2, XWednesdayStopDate2) : new TimeRange();
                AddTimeZone(Day.Wednesday, range1, range2, timeZones);
            }

            // Thursday
            if (GetChildElementValue(element, XThursdayIsActive1, -1) == "1")
            {
                var range1 = ReadTimeRange(element, XThursdayStartDate1, XThursdayStopDate1);
                var range2 = (GetChildElementValue(element, XThursdayIsActive2, -1) == "1") ? ReadTimeRange(element, XThursdayStartDate2, XThursdayStopDate2) : new TimeRange();
                AddTimeZone(Day.Thursday, range1, range2, timeZones);
            }

            // Friday
            if (GetChildElementValue(element, XFridayIsActive1, -1) == "1")
            {
                var range1 = ReadTimeRange(element, XFridayStartDate1, XFridayStopDate1);
                var range2 = (GetChildElementValue(element, XFridayIsActive2, -1) == "1") ? ReadTimeRange(element, XFridayStartDate2, XFridayStopDate2) : new TimeRange();
                AddTimeZone(Day.Friday, range1, range2, timeZones);
            }

            // Saturday
            if (GetChildElementValue(element, XSaturdayIsActive1, -1) == "1")
            {
                var range1 = ReadTimeRange(element, XSaturdayStartDate1, XSaturdayStopDate1);
                var range2 = (GetChildElementValue(element, XSaturdayIsActive2, -1) == "1") ? ReadTimeRange(element, XSaturdayStartDate2, XSaturdayStopDate2) : new TimeRange();
                AddTimeZone(Day.Saturday, range1, range2, timeZones);
            }

            // Sunday
            if (GetChildElementValue(element, XSundayIsActive1, -1) == "1")
            {
                var range1 = ReadTimeRange(element, XSundayStartDate1, XSundayStopDate1);
                var range2 = (GetChildElementValue(element, XSundayIsActive2, -1) == "1") ? ReadTimeRange(element, XSundayStartDate2, XSundayStopDate2) : new TimeRange();
                // Day order decides zone order: if Monday and Sunday both run 08:00–16:00 with no
                // second range, Monday creates the zone and Sunday only marks itself active in it.
                AddTimeZone(Day.Sunday, range1, range2, timeZones);
            }

            // Free
            if (GetChildElementValue(element, XFreeIsActive1, -1) == "1")
            {
                var range1 = ReadTimeRange(element, XFreeStartDate1, XFreeStopDate1);
                var range2 = (GetChildElementValue(element, XFreeIsActive2, -1) == "1") ? ReadTimeRange(element, XFreeStartDate2, XFreeStopDate2) : new TimeRange();
                // The Fe elements map to Day.Free1 and are merged like any weekday, so a free
                // day whose ranges match a weekday shares that weekday's zone.
                AddTimeZone(Day.Free1, range1, range2, timeZones);
            }

            // Copies the merged zones in creation order, so the first day with a given range pair
            // determines each zone's position.
            timeZones.ForEach(tz => {
                tp.TimeZones.Add(tz);
            });

            // The forbidden zone is appended after every day zone, so it always follows them in
            // the collection.
            tp.TimeZones.Add(tp.CreateForbiddenTimeZone());

            // Runs with the day zones and the forbidden zone already in the collection, so it sees
            // every zone added so far.
            tp.AddInactiveTimeZones();

            // Validation runs on the finished profile, including the appended zones; on failure
            // the exception replaces the return value.
            if (tp.IsValidTimeProfile() == false)
            {
                throw new InvalidDataException("TimeProfile data in xml are not valid.");
            }

            return tp;
        }

        /// <summary>
        /// Either marks the day active on an existing zone that has the same Time1 and Time2, or
        /// creates such a zone. The caller's list gains at most one entry per call.
        /// </summary>
        private void AddTimeZone(Day day, TimeRange range1, TimeRange range2, List<TimeZone>timeZones)
        {
            // Only the start and end of Time1 and Time2 are compared, and Time3 is ignored. Since
            // a zone is added only when no match exists, no two zones in the list share a range
            // pair, so at most one can match.
            TimeZone tz = timeZones.FirstOrDefault(ztmp => ztmp.Time1.StartTime == range1.StartTime &&
                                               ztmp.Time1.EndTime == range1.EndTime && ztmp.Time2.StartTime == range2.StartTime &&
                                               ztmp.Time2.EndTime == range2.EndTime);

            // if timeZone does not exist
            if (tz == null)
            {
                // New zones get an empty Time3, matching the lookup above, which never considers
                // it.
                tz = new TimeZone()
                {
                    Time1 = range1,
                    Time2 = range2,
                    Time3 = new TimeRange()
                };
                // SetActive is called before ResetState, and each call creates a new zone for this
                // day only; further days reach it through the else branch.
                tz.SetActive(day, true);
                tz.ResetState();
                timeZones.Add(tz);

            }
            // if timeZone does already exist 
            else
            { 
                // The ranges are already equal, so only the day's flag changes and the existing
                // zone keeps its place in the list.
                tz.SetActive(day, true);
            }
        }

        /// <summary>
        /// Export is not available through this serializer: every call throws NotSupportedException
        /// without reading the entity.
        /// </summary>
        public XElement WriteEntity(ComponentTimeProfile entity)
        {
            throw new NotSupportedException();
        }
    }
}
