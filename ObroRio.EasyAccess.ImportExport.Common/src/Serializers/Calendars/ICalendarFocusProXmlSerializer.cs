/*
 * Reads and writes Calendar entities and names the element that holds their collection.
 */
using ObroRio.EasyAccess.Data.Model.Calendars;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars
{
    public interface ICalendarFocusProXmlSerializer : IMainEntityXmlSerializer<Calendar>
    {
        XName CollectionElementName { get; }
    }
}
