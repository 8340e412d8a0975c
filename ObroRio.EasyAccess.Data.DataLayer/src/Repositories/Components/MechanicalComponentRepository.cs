using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// Registered for the FocusPro, Standard and Focus philosophies. Foreign uses the foreign
    /// subclass instead.
    /// </summary>
    [PhilosophySpecific(
        Philosophy.FocusPro, Philosophy.Standard, Philosophy.Focus)]
    public class MechanicalComponentRepository : RepositoryForLockingplan<MechanicalComponent, int>, IMechanicalComponentRepository
    {
        public MechanicalComponentRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }
    }
}
