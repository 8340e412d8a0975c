namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans
{
    using System.Data.Entity;
    using Model.LockingPlans;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// The members callers use of <see cref="PlanningTypeRepository"/>.
    /// </summary>
    public interface IPlanningTypeRepository : ILocalizationKeyCodeTableRepository<PlanningType>
    {

    }
}
