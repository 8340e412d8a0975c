/*
 * Converts Calendar entities to and from XML elements in the serializer's namespace, where each
 * calendar carries a name, a description and a list of Detail children. Reading builds a new
 * Details collection and fills it through ReadCalendarDetail, one entry per Detail element in
 * document order. Writing uses the same layout, adds the entity Id as an attribute, and writes no
 * details when the collection is null. Holiday type ids pass through a pair of switch mappings, so
 * the XML holds values 0 to 3 while the entity holds 1 to 4.
 */
using System;
using System.Xml.Linq;
using System.Xml;
using ObroRio.EasyAccess.Data.Model.Calendars;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars
{
    public class CalendarFocusProXmlSerializer : EntityXmlSerializer, ICalendarFocusProXmlSerializer
    {
        internal readonly XName XElementName = XName.Get("Calendar", Namespace);
        internal readonly XName XCollectionElementName = XName.Get("FocusProCalendars", Namespace);
        internal readonly XName XName = XName.Get("Name", Namespace);
        internal readonly XName XDescription = XName.Get("Description", Namespace);
        internal readonly XName XDetail = XName.Get("Detail", Namespace);
        internal readonly XName XDate = XName.Get("Date", Namespace);
        internal readonly XName XRepeat = XName.Get("RepeatYearly", Namespace);
        internal readonly XName XHolidayType = XName.Get("HolidayTypeId", Namespace);

        public override XName ElementName
        {
            get { return XElementName; }
        }

        public XName CollectionElementName
        {
            get { return XCollectionElementName; }
        }

        public Calendar ReadEntity(XElement element)
        {
            // Details is always a new collection, so a calendar with no Detail children comes back
            // with an empty list rather than null.
            var entity = new Calendar()
            {
                Name = GetChildElementValue(element, XName, 64),
                Description = GetChildElementValue(element, XDescription, 64),
                Details = new System.Collections.ObjectModel.Collection<CalendarDetail>()
            };

            foreach (var detailElement in element.Elements(XDetail))
            {
                var detail = this.ReadCalendarDetail(detailElement);
                entity.Details.Add(detail);
            }

            return entity;
        }

        public XElement WriteEntity(Calendar entity)
        {
            var element = new XElement(this.XElementName);
            element.SetAttributeValue(this.XIdx, entity.Id);
            element.Add(new XElement(XName, entity.Name));
            element.Add(new XElement(XDescription, entity.Description));

            if (entity.Details != null)
            {
                foreach (var d in entity.Details)
                {
                    var detailElement = new XElement(XDetail);
                    detailElement.Add(new XElement(XDate, this.ConvertDateToXml(d.Date)));
                    // RepeatYearly is stored as 1 or 0, and the bool cast in ReadCalendarDetail
                    // accepts both digits, so the flag survives a write and a later read.
                    detailElement.Add(new XElement(XRepeat, d.RepeatYearly ? 1 : 0));
                    detailElement.Add(new XElement(XHolidayType, this.ConvertHolidayTypeIdToXml(d.HolidayTypeId)));

                    element.Add(detailElement);
                }
            }

            return element;
        }

        private CalendarDetail ReadCalendarDetail(XElement element)
        {
            var calDetail = new CalendarDetail();

            // Nullable date object (returns null, if date is not set)
            var date = this.ParseDate(GetChildElementValue(element, XDate));

            // If no date was parsed, the detail keeps the default Date of CalendarDetail.
            if (date != null)
            {
                calDetail.Date = date.Value;
            }

            calDetail.HolidayTypeId = this.GetHolidayTypeIdFromXml(GetChildElementValue(element, XHolidayType));
            // The explicit bool conversion throws if RepeatYearly is missing, so every Detail
            // element must carry it.
            calDetail.RepeatYearly = (bool)element.Element(XRepeat);

            return calDetail;
        }

        /// <summary>
        /// Maps XML 0 to 3 onto internal ids 1 to 4; for example, XML 2 gives 3. Unknown numbers
        /// such as 9 fall back to 1, the same result as XML 0. A missing or non-numeric value makes
        /// XmlConvert.ToInt32 throw before the switch is reached.
        /// </summary>
        private int GetHolidayTypeIdFromXml(string xmlValue)
        {
            int intValue = XmlConvert.ToInt32(xmlValue);

            switch (intValue)
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 4;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Inverse of GetHolidayTypeIdFromXml for ids 1 to 4. Any other id is written as 0, so it
        /// reads back as 1 rather than its original value.
        /// </summary>
        private int ConvertHolidayTypeIdToXml(int holidayTypeId)
        {
            switch (holidayTypeId)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 3;
                default:
                    return 0;
            }
        }
    }
}
