/*
 * Queries the media of a locking plan at several depths and by subtype: base Medium, mechanical,
 * foreign, standard-use electronic and the ElectronicMediumBase family, plus variants filtered by
 * person. Most members return IQueryable for further composition. The report members build
 * MediaInfo from the Common.Core reports namespace, and GetInitializationMediumDetails returns
 * tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Reports;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    public interface IMediaRepository : IRepositoryForLockingplan<Medium, int>
    {
        IQueryable<Medium> All { get; }

        IQueryable<Medium> GetAllForLockingPlanWithDetails(int lockingPlanId);
        IQueryable<MechanicalMedium> GetAllMechanicalForLockingPlanWithDetails(int lockingPlanId);
        IQueryable<ForeignMedium> GetAllForeignForLockingPlanWithDetails(int lockingPlanId);

        IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanWithDetails(int lockingPlanId);

        IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanWithDetailsForStandardAndFocus(
            int lockingPlanId);

        IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlan(int lockingPlanId);

        IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanWithDetailsAndProfiles(int lockingPlanId);

        /// <summary>
        /// Each tuple holds an electronic component, an entry point, a mechanical component and a
        /// bool, as Item1 to Item4.
        /// </summary>
        IEnumerable<Tuple<ElectronicComponent, EntryPoint, MechanicalComponent, bool>>
            GetInitializationMediumDetails(InitializationMedium medium);

        IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanAndAccessProfileNoDetails(int lockingPlanId,
                                                                                                        int accessProfileId);
        IQueryable<Medium> GetAllForLockingPlanAndPersonWithDetails(int lockingPlanId, int? personId);
        IQueryable<ElectronicMediumBase> GetAllElectronicMediumBaseForLockingPlan(int lockingPlanId);

        bool IsEntityNew(Medium entity);
        IQueryable<Medium> GetAllForLockingPlanAndPersonNoDetails(int lockingPlanId, int? personId);
        /// <summary>
        /// Takes only a nullable person id, with no locking plan, and returns a materialized
        /// collection rather than a query.
        /// </summary>
        ICollection<MediaInfo> LoadReportDataSource(int? personId);
        /// <summary>
        /// TMedium is constrained to ElectronicMediumBase, so one method serves each electronic
        /// subtype, for example
        /// GetAllElectronicMediaForLockingPlanWithDetails&lt;StandardUseElectronicMedium&gt;(planId).
        /// </summary>
        IQueryable<TMedium> GetAllElectronicMediaForLockingPlanWithDetails<TMedium>(int currentLockingplanId)
            where TMedium : ElectronicMediumBase;
        IQueryable<TMedium> GetAllElectronicMediaForLockingPlanWithDetailsShallow<TMedium>(int lockingPlanId)
            where TMedium : ElectronicMediumBase;
        StandardFocusElectronicMedium GetPatternMediumForDuplication(int mediumId);
        /// <summary>
        /// Converts one Medium into the MediaInfo element type that LoadReportDataSource returns as
        /// a collection.
        /// </summary>
        MediaInfo ToMediaInfo(Medium medium);
    }
}
