/*
 * Adds whole-table UiuDevice queries to the inherited locking-plan repository contract.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    using System;
    using System.Linq;
    using Common.Core.Helpers;
    using Data.Model.GarbeRia;
    using DataLayer.Repositories.Validation;
    using Utility.Logging;
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="UiuDeviceRepository"/>.
    /// </summary>
    public interface IUiuDeviceRepository : IRepositoryForLockingplan<UiuDevice, int>
    {
        /// <summary>
        /// Every UiuDevice row, still composable before it runs.
        /// </summary>
        IQueryable<UiuDevice> All { get; }

        /// <summary>
        /// Each params selector names one UiuDevice property to include.
        /// </summary>
        IQueryable<UiuDevice> AllIncluding(params Expression<Func<UiuDevice, object>>[] includeProperties);
    }
}
