/*
 * Code table of holiday types, with constants for the ids 1 to 4.
 */
namespace ObroRio.EasyAccess.Data.Model.Calendars
{
    public class HolidayType : LocalizationKeyCodeTable
    {
        public const int Holiday1 = 1;

        public const int Holiday2 = 2;

        public const int Holiday3 = 3;

        public const int Holiday4 = 4;
    }
}
