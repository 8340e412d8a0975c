using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Used for FocusPro and Foreign, with only the base electronic component validation.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class FocusProComponentRepository : ElectronicComponentRepository, IFocusProComponentRepository
    {
        public FocusProComponentRepository(IComponentsFirmware componentsFirmware, IUnitOfWork unitOfWork, ILogger logger) : base(componentsFirmware, unitOfWork, logger)
        {
        }
    }
}
