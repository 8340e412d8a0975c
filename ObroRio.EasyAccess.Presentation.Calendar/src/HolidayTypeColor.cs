using ObroRio.EasyAccess.Data.Model.Calendars;
using System.Windows.Media;

namespace ObroRio.EasyAccess.Presentation.Calendar
{
    public class HolidayTypeColor
    {
        /// <summary>
        /// Ids 1 to 4 match the holiday type ids used by CalendarDateViewModel; any other id is
        /// drawn white.
        /// </summary>
        public static Brush GetColor(int holidayTypeId)
        {
            switch(holidayTypeId)
            {
                case 1:
                    return Brushes.OrangeRed;
                case 2:
                    return Brushes.LightGreen;
                case 3:
                    return Brushes.Cyan;
                case 4:
                    return Brushes.Magenta;
                default:
                    return Brushes.White;
            }
        }
    }
}
