using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Registered for the Easy, Local24000 and ProFocus philosophies. ProGuard uses the foreign
    /// subclass instead.
    /// </summary>
    [PhilosophySpecific(
        Philosophy.Easy, Philosophy.Local24000, Philosophy.ProFocus)]
    public class MechanicalComponentRepository : RepositoryForLockingplan<MechanicalComponent, int>, IMechanicalComponentRepository
    {
        public MechanicalComponentRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
