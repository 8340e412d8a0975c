namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans
{
    using System.Data.Entity;
    using Model.LockingPlans;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// The members callers use of <see cref="MediaPhilosophyRepository"/>.
    /// </summary>
    public interface IMediaPhilosophyRepository : ILocalizationKeyCodeTableRepository<MediaPhilosophy>
    {

    }
}
