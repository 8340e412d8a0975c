using Utility.Logging;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// The members callers use of <see cref="CylinderTypeRepository"/>.
    /// </summary>
    public interface ICylinderTypeRepository : ILocalizationKeyCodeTableRepository<CylinderType>
    {

    }
}
