using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Used for Easy and ProGuard, with only the base electronic component validation.
    /// </summary>
    [PhilosophySpecific(Philosophy.Easy, Philosophy.ProGuard)]
    public class FocusProComponentRepository : ElectronicComponentRepository, IFocusProComponentRepository
    {
        public FocusProComponentRepository(IComponentsFirmware componentsFirmware, IUnitOfWork unitOfWork, ILogger logger) : base(componentsFirmware, unitOfWork, logger)
        {
        }
    }
}
