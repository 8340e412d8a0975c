/*
 * Maps a holiday type id to the brush that colors a calendar date, for callers such as
 * CalendarDateViewModel.Color.
 */
using ObroRio.EasyAccess.Data.Model.Calendars;
using System.Windows.Media;

namespace ObroRio.EasyAccess.Presentation.Calendar
{
    public class HolidayTypeColor
    {
        public static Brush GetColor(int holidayTypeId)
        {
            switch(holidayTypeId)
            {
                case HolidayType.Holiday1:
                    return Brushes.OrangeRed;
                case HolidayType.Holiday2:
                    return Brushes.LightGreen;
                case HolidayType.Holiday3:
                    return Brushes.Cyan;
                case HolidayType.Holiday4:
                    return Brushes.Magenta;
                // Any id that matches none of the four holiday type constants gets white.
                default:
                    return Brushes.White;
            }
        }
    }
}
