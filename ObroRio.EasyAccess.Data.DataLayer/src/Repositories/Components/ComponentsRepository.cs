using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    using ObroRio.EasyAccess.Data.Model;
    using System.Linq.Expressions;
    using Utility.Logging;

    /// <summary>
    /// Repository class for the <see cref="Component"/> entity.
    /// </summary>
    public class ComponentsRepository : RepositoryForLockingplan<Component, int>, IComponentsRepository
    {
        #region Properties
        /// <summary>
        /// Each of these properties honours NoTracking, so results read through them are detached
        /// when it is set and cannot be saved back through the context.
        /// </summary>
        private IQueryable<ElectronicComponent> AllElectronicComponents
        {
            get
            {
                if (this.NoTracking)
                {
                    return this.Context.ElectronicComponents.AsNoTracking();
                }
                return this.Context.ElectronicComponents;
            }
        }
        private IQueryable<MechanicalComponent> AllMechanicalComponents
        {
            get
            {
                if (this.NoTracking)
                {
                    return this.Context.MechanicalComponents.AsNoTracking();
                }
                return this.Context.MechanicalComponents;
            }
        }

        private IQueryable<StandardUseElectronicMedium> AllElectronicMedia
        {
            get
            {
                if (this.NoTracking)
                {
                    return this.Context.ElectronicMedia.AsNoTracking();
                }
                return this.Context.ElectronicMedia;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentsRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The <see cref="IUnitOfWork"/> needed for accessing a <see cref="DbContext"/> instance.</param>
        /// <param name="logger">The logger.</param>
        public ComponentsRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            // The base constructor has already run with these arguments, so these checks only fire
            // after it.
            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
        }

        /// <summary>
        /// DOES NOTHING.Should never be used. Every entity of this repository is loaded as an inherited type.
        /// </summary>
        protected override IDbSet<Component> GetDataSet()
        {
            // Returns null on purpose: components are read only through the electronic and
            // mechanical sets, so any inherited member that relies on GetDataSet would fail with a
            // null reference here.
            return null;
        }

        /// <summary>
        /// Finds the mechanical component with the given identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Returns the mechanical component with the given identifier.</returns>
        public MechanicalComponent FindMechanicalComponent(int id)
        {
            return AllMechanicalComponents.FirstOrDefault(m => m.Id == id);
        }

        /// <summary>
        /// Determines whether the specified entity is new.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>
        ///   <c>true</c> if entity is new ; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEntityNew(Component entity)
        {
            // Relies on the store assigning ids, so an unsaved component still has the default id
            // of zero.
            return entity.Id.Equals(0);
        }

        /// <summary>
        /// Gets all <see cref="ElectronicComponent"/> entities in the repository.
        /// </summary>
        /// <param name="lockingPlanId">The lockingplan id.</param>
        /// <param name="includeProperties">A list of expressions that include loading properties.</param>
        /// <returns>
        /// All entities.
        /// </returns>
        public IQueryable<ElectronicComponent> AllElectronicComponentForLockingPlanIncluding(int lockingPlanId, params Expression<Func<ElectronicComponent, object>>[] includeProperties)
        {
            // Include returns a new query, so each include must be reassigned to query or it is
            // lost.
            var query = AllElectronicComponents;
            // A params array is only null when null is passed explicitly; calling with no
            // expressions gives an empty array and skips the trace below.
            if (includeProperties != null)
            {
                foreach (var expression in includeProperties)
                {
                    query = query.Include(expression);
                }
                return query.Where(c => c.LockingplanId == lockingPlanId);
            }
            this.Logger.Trace("Loading all instances of type {0}", typeof(ElectronicComponent).Name);
            return query.Where(c => c.LockingplanId == lockingPlanId);
        }

        /// <summary>
        /// Gets all <see cref="ElectronicComponent"/> entities in the repository including the allowed media.
        /// </summary>
        /// <param name="lockingPlanId">The lockingplan id.</param>
        /// <returns>
        /// All entities.
        /// </returns>
        public IQueryable<ElectronicComponent> AllElectronicComponentForLockingPlanIncludingAllowedMedia(int lockingPlanId)
        {
            // The second Include loads the media of every allowed profile; the first is implied by
            // it but keeps the intent explicit.
            return this.AllElectronicComponents
                .Include(item => item.AllowedAccessProfiles)
                .Include(item =>
                    item.AllowedAccessProfiles.Select(ap => ap.AssignedMedia))
                .Where(c => c.LockingplanId == lockingPlanId);
        }

        /// <summary>
        /// Gets all <see cref="ElectronicComponent"/> entities in the repository including includeProperties.
        /// </summary>
        /// <param name="lockingPlanId">The lockingplan id.</param>
        /// <param name="includeProperties">The include properties.</param>
        public IQueryable<ElectronicComponent> AllElectronicComponentsIncluding(int lockingPlanId, params Expression<Func<ElectronicComponent, object>>[] includeProperties)
        {
            // Same body as AllElectronicComponentForLockingPlanIncluding, so a change to one
            // should be mirrored in the other.
            var query = AllElectronicComponents;
            if (includeProperties != null)
            {
                foreach (var expression in includeProperties)
                {
                    query = query.Include(expression);
                }
                return query.Where(c => c.LockingplanId == lockingPlanId);
            }

            this.Logger.Trace("Loading all instances of type {0}", typeof(ElectronicComponent).Name);
            return query.Where(c => c.LockingplanId == lockingPlanId);
        }

        /// <summary>
        /// Gets all <see cref="ElectronicComponent" /> entities in the repository including denied media.
        /// </summary>
        /// <param name="lockingPlanId">The lockingplan id.</param>
        /// <returns>
        /// All entities.
        /// </returns>
        public IQueryable<ElectronicComponent> AllElectronicComponentForLockingPlanIncludingDeniedMedia(int lockingPlanId)
        {
            return this.AllElectronicComponents
                .Include(item => item.DeniedMedia)
                .Where(c => c.LockingplanId == lockingPlanId);
        }

        /// <summary>
        /// Gets all <see cref="MechanicalComponent" /> entities in the repository.
        /// </summary>
        /// <param name="lockingPlanId">The lockingplan id.</param>
        /// <param name="includeProperties">A list of expressions that include loading properties.</param>
        /// <returns>
        /// All entities.
        /// </returns>
        public IQueryable<MechanicalComponent> AllMechanicalComponentsForLockingPlanIncluding(int lockingPlanId, params Expression<Func<MechanicalComponent, object>>[] includeProperties)
        {
            var query = AllMechanicalComponents;
            if (includeProperties != null)
            {
                foreach (var expression in includeProperties)
                {
                    query = query.Include(expression);
                }
                return query.Where(c => c.LockingplanId == lockingPlanId);
            }

            this.Logger.Trace("Loading all instances of type {0}", typeof(MechanicalComponent).Name);
            return query.Where(c => c.LockingplanId == lockingPlanId);
        }

        /// <summary>
        /// Gets all over access profile denied <see cref="StandardUseElectronicMedium" /> for a given <see cref="ElectronicComponent" />.
        /// </summary>
        /// <param name="electronicComponentId">The electronic component identifier.</param>
        /// <returns>
        /// All denied media.
        /// </returns>
        public IQueryable<StandardUseElectronicMedium> GetDeniedMediaViaAccessProfile(int electronicComponentId)
        {
            // Picks media that have at least one access profile denying this component; a medium
            // with several such profiles still appears once.
            return AllElectronicMedia.Where(
                m => m.AccessProfiles.Any(
                    ap => ap.DeniedComponents.Any(
                        ec => ec.Id == electronicComponentId)));
        }

        /// <summary>
        /// Gets the maximum order number for lockingplan.
        /// </summary>
        /// <param name="lockinplanId">The lockinplan identifier.</param>
        /// <returns>The maximum order number over all components.</returns>
        public int GetMaximumOrderNumberForLockingplan(int lockinplanId)
        {
            // Both maxima are taken over all components, not only those of the given locking plan,
            // so lockinplanId has no effect on the result.
            var electronicMax = AllElectronicComponents.Max(ec => (int?)ec.OrderNumber) ?? 0;
            // Taken as nullable, so that no components of a kind count as 0 instead of throwing.
            var mechanicalMax = AllMechanicalComponents.Max(mc => (int?)mc.OrderNumber) ?? 0;

            // On a tie the mechanical value is returned, which is the same number; for example 12
            // and 9 give 12.
            if (electronicMax <= mechanicalMax)
            {
                return mechanicalMax;
            }
            return electronicMax;
        }
    }
}
