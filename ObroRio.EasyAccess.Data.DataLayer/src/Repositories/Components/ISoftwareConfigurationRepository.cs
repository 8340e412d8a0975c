using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// The members callers use of <see cref="SoftwareConfigurationRepository"/>.
    /// </summary>
    public interface ISoftwareConfigurationRepository : ILocalizationKeyCodeTableRepository<SoftwareConfiguration>
    {

    }
}
