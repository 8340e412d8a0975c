using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// The members callers use of <see cref="FocusProComponentRepository"/>.
    /// </summary>
    public interface IFocusProComponentRepository : IElectronicComponentRepository
    {

    }
}
