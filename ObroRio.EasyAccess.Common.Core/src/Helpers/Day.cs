/*
 * Numbers days from Monday as 1 to Sunday as 7, then four extra slots from 8 to 11, so
 * default(Day) is 0 and matches no member.
 */
namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    public enum Day
    {
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        Sunday = 7,
        Free1 = 8,
        Free2 = 9,
        Free3 = 10,
        Free4 = 11
    }
}
