/*
 * Reads the Calendar children of a locking plan element into Calendar entities, one for each
 * child. Each Datum child becomes one CalendarDetail.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars.StandardAndFocus
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.Calendars;

    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class CalendarXmlSerializer : EntityXmlSerializer, ICalendarXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Calendar", Namespace);

        internal readonly XName XName = XName.Get("KalenderName", Namespace);
        internal readonly XName XDescription = XName.Get("KalenderBeschreibung", Namespace);
        internal readonly XName XDateDetails = XName.Get("Datum", Namespace);
        internal readonly XName XDate = XName.Get("Wert", Namespace);

        public override XName ElementName => this.xElementName;

        /// <summary>
        /// Dates that ParseDate returns as null are skipped. Every kept detail repeats yearly with
        /// HolidayTypeId fixed at 1. An element with no Calendar children gives an empty array.
        /// </summary>
        public Calendar[] ReadEntities(XElement lockingPlanelement)
        {
            // Both the name and the description are passed the limit 64.
            return lockingPlanelement.Elements(this.xElementName).Select(calEl => new { calEl, details = calEl.Elements(this.XDateDetails).Select(g => this.ParseDate(this.GetChildElementValue(g, this.XDate))).Where(d => d != null).Select(d => new CalendarDetail { Date = d.Value, RepeatYearly = true, HolidayTypeId = 1 }).ToArray() }).Select(a => new Calendar { Name = this.GetChildElementValue(a.calEl, this.XName, 64), Description = this.GetChildElementValue(a.calEl, this.XDescription, 64), Details = new Collection<CalendarDetail>(a.details) }).ToArray();
        }
    }
}
