using ObroRio.EasyAccess.Data.Model.Calendars;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    /// <summary>
    /// The members callers use of <see cref="HolidayTypeRepository"/>.
    /// </summary>
    public interface IHolidayTypeRepository : ILocalizationKeyCodeTableRepository<HolidayType>
    {

    }
}
