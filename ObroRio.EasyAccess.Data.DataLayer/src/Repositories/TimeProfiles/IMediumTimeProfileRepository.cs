/*
 * Adds whole-table MediumTimeProfile queries to the inherited locking-plan repository contract.
 * The FocusPro and StandardAndFocus medium time profile interfaces both extend this one, so these
 * two members reach their callers too.
 */
using System;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Days;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles
{
    using System.Linq.Expressions;

    /// <summary>
    /// The members callers use of <see cref="MediumTimeProfileRepository"/>.
    /// </summary>
    public interface IMediumTimeProfileRepository : IRepositoryForLockingplan<MediumTimeProfile, int>
    {
        /// <summary>
        /// Every MediumTimeProfile row, as a composable query.
        /// </summary>
        IQueryable<MediumTimeProfile> All { get; }

        /// <summary>
        /// Same rows as All, with one include selector per params argument.
        /// </summary>
        IQueryable<MediumTimeProfile> AllIncluding(params Expression<Func<MediumTimeProfile, object>>[] includeProperties);
    }
}
