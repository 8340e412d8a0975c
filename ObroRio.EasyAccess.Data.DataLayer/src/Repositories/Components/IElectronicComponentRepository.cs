/*
 * Extends the repository contract it inherits with two IQueryable queries over electronic
 * components and a lookup that returns raw bytes for one entity by its id.
 */
using System;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="ElectronicComponentRepository"/>.
    /// </summary>
    public interface IElectronicComponentRepository : IRepositoryForLockingplan<ElectronicComponent, int>
    {
        /// <summary>
        /// Deferred until enumerated, so callers can narrow it first.
        /// </summary>
        IQueryable<ElectronicComponent> All { get; }

        /// <summary>
        /// Takes zero or more property expressions through params.
        /// </summary>
        IQueryable<ElectronicComponent> AllIncluding(params Expression<Func<ElectronicComponent, object>>[] includeProperties);

        /// <summary>
        /// Takes the entity's int id and returns a byte array rather than a typed value.
        /// </summary>
        byte[] GetEntityCurrentTimeStamp(int entityId);
    }
}
