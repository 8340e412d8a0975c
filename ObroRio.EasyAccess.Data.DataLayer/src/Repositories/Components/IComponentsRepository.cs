/*
 * Declares queries over components and their electronic and mechanical subtypes. All, AllIncluding
 * and FindMechanicalComponent take no locking plan. The queries that yield ElectronicComponent or
 * MechanicalComponent take a locking plan id first and, where present, a params array of property
 * selector lambdas, so a caller may pass none, one or many. Query members return IQueryable, so
 * filters compose before execution.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    public interface IComponentsRepository : IRepository<Component, int>
    {
        IQueryable<Component> All { get; }
        /// <summary>
        /// Returns the MechanicalComponent subtype directly, so no cast is needed; the inherited
        /// Find returns only Component.
        /// </summary>
        MechanicalComponent FindMechanicalComponent(int id);
        IQueryable<Component> AllIncluding(params Expression<Func<Component, object>>[] includeProperties);

        bool IsEntityNew(Component entity);

        IQueryable<ElectronicComponent> AllElectronicComponentForLockingPlanIncluding(int lockingPlanId,
                                                                                       params Expression
                                                                                           <Func
                                                                                           <ElectronicComponent, object>>
                                                                                           [] includeProperties
            );

        IQueryable<MechanicalComponent> AllMechanicalComponentsForLockingPlanIncluding(int lockingPlanId,
                                                                                       params Expression
                                                                                           <Func
                                                                                           <MechanicalComponent, object>>
                                                                                           [] includeProperties
            );

        IQueryable<ElectronicComponent> AllElectronicComponentForLockingPlanIncludingAllowedMedia(int lockingPlanId);

        IQueryable<ElectronicComponent> AllElectronicComponentForLockingPlanIncludingDeniedMedia(int lockingPlanId);

        IQueryable<ElectronicComponent> AllElectronicComponentsIncluding(int lockingPlanId, params Expression<Func<ElectronicComponent, object>>[] includeProperties);

        /// <summary>
        /// Keyed by one electronic component id rather than a locking plan, and yields
        /// StandardUseElectronicMedium, the same element type that
        /// IEntryPointRepository.GetDeniedMedia returns for an entry point.
        /// </summary>
        IQueryable<StandardUseElectronicMedium> GetDeniedMediaViaAccessProfile(int electronicComponentId);

        int GetMaximumOrderNumberForLockingplan(int lockinplanId);
    }
}
