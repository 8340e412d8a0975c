/*
 * Code-table repository for HolidayType rows, relying only on the inherited
 * LocalizationKeyCodeTableRepository behaviour.
 */
using ObroRio.EasyAccess.Data.Model.Calendars;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Calendars
{
    public class HolidayTypeRepository : LocalizationKeyCodeTableRepository<HolidayType>, IHolidayTypeRepository
    {
        public HolidayTypeRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
