using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// The members callers use of <see cref="BatteryStatusRepository"/>.
    /// </summary>
    public interface IBatteryStatusRepository : ILocalizationKeyCodeTableRepository<BatteryStatus>
    {

    }
}
