/*
 * Code table of series types, with ids for repetitive and one-off series.
 */
namespace ObroRio.EasyAccess.Data.Model.Calendars
{
    public class SeriesType : LocalizationKeyCodeTable
    {
        public const int Repetitive = 1;

        public const int OneOff = 2;
    }
}
