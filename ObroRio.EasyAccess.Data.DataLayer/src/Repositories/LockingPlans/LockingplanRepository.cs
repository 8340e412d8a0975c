namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Globalization;
    using System.Linq;
    using Model.LockingPlans;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;
    using Model.Security;

    /// <summary>
    /// Represents repository for access to Lockingplan entities.
    /// </summary>
    public class LockingplanRepository : Repository<Lockingplan, int>, ILockingplanRepository
    {
        #region Fields

        private readonly string numberPropertyName;

        #endregion

        #region Constructor

        public LockingplanRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
            numberPropertyName = GetPropertyName((Lockingplan p) => p.LockingplanNumber);
        }

        #endregion

        #region Methods

        public override ValidationResult<Lockingplan> CanDelete(Lockingplan entity)
        {
            ValidationResult<Lockingplan> result = base.CanDelete(entity);
            result.EntityValidationErrors.Add("Lockingplan cannot be deleted in the application");
            return result;
        }

        public override void Delete(int id)
        {
            throw new InvalidOperationException("Lockingplan cannot be deleted in the application");
        }

        public override ValidationResult<Lockingplan> Validate(Lockingplan entity)
        {
            ValidationResult<Lockingplan> result = base.Validate(entity);

            if (entity.EventsConservationTimeEnabled && entity.EventsConservationTime <= 0)
            {
                result.PropertyValidationErrors.Add(new PropertyValidationError(GetPropertyName((Lockingplan l) => l.EventsConservationTime), ErrorMessages.EventsConservationTimeMustBeGreaterThanZero));
            }

            if (entity.JobsConservationTimeEnabled && entity.JobsConservationTime <= 0)
            {
                result.PropertyValidationErrors.Add(new PropertyValidationError(GetPropertyName((Lockingplan l) => l.JobsConservationTime), ErrorMessages.JobsConservationTimeMustBeGreaterThanZero));
            }

            ValidateNameUniqueness(entity, result);

            return result;
        }

        /// <summary>
        /// Gets only identifiers and names of lockingplans. This is much faster than retrieving whole lockingplans, especially in timelock with lots of
        /// locks, because there is small amount of data to be retrieved compared to getting tablemembers.
        /// </summary>
        /// <returns>Dictionary where key is .Id property of the lockingplan and value is .Name property of the lockingplan.</returns>
        public IDictionary<int, string> GetIdsAndNames()
        {
            return GetDataSet().AsNoTracking().ToDictionary(l => l.Id, l => l.Name);
        }

        /// <summary>
        /// Gets only information listed in the return type for lockinplans available for user authorized in the system.
        /// </summary>
        /// <returns>Dictionary where key is .Id property of the lockingplan and value is .Name property of the lockingplan.</returns>
        public IDictionary<int, string> GetAvaliableLockingplanIdsAndNamesForUser(int userId)
        {
            return GetAvailableLockingPlansForUser(userId).ToDictionary(l => l.Id, l => l.Name);
        }

        public override void InsertOrUpdate(Lockingplan entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (IsNumberDuplicate(entity))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentUICulture, ErrorMessages.DuplicateLockingPlanNumber, entity.Name));
            }

            base.InsertOrUpdate(entity);
        }

        public override void InsertGraph(Lockingplan entity)
        {
            throw new AccessViolationException("Lockingplan cannot be create nor edited in the application");
        }

        /// <summary>
        /// Returns lockingplan with all navigation properties neccessary for context lockingplan selector in header ribbon tab in the application.
        /// </summary>
        /// <param name="lockingplanId">Identifier of the lockingplan to be retrieved from the database.</param>
        /// <returns>Lockingplan with navigation properties.</returns>
        public Lockingplan GetLockingplanWithDetails(int lockingplanId)
        {
            return AllIncluding(p => p.System, p => p.Philosophy, p => p.PlanningType, p => p.State).FirstOrDefault(l => l.Id == lockingplanId);
        }

        /// <summary>
        /// Returns a list of lockingplans which are available for given user.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <returns>List of available lockingplans for user.</returns>
        public IEnumerable<Lockingplan> GetAvailableLockingPlansForUser(int userId)
        {
            return Context.Lockingplans.Join(Context.Users.Where(u => u.Id == userId), l => 1, u => 1, (l, u) => new { l, u })
                .Where(x => x.u.RoleId == Role.Administrator || x.u.HasAllLockingPlanPermission || x.u.UnblockedLockingPlans.Any(p => p.Id == x.l.Id))
                .Select(x => x.l).Distinct().AsNoTracking();
        }

        /// <summary>
        /// Returns all lockingplans from database.
        /// </summary>
        /// <param name="asNoTracking">Indicates whether no entity change tracking should apply.</param>
        /// <returns>All lockingplans from database.</returns>
        public IQueryable<Lockingplan> GetAllLockingPlans(bool asNoTracking = false)
        {
            if (asNoTracking)
            {
                return GetDataSet().AsNoTracking();
            }

            return GetDataSet();
        }

        /// <summary>
        /// Gets the lockingplan state of the lockingplan specified by its identifier.
        /// </summary>
        /// <param name="lockingPlanId">Identifier of the lockingplan.</param>
        /// <returns>State of the lockingplan.</returns>
        public LockingPlanState GetLockingPlanState(int lockingPlanId)
        {
            return Context.LockingPlanStates.AsNoTracking().Single(s => s.Id == lockingPlanId);
        }

        #region Helper methods

        private void ValidateNameUniqueness(Lockingplan entity, ValidationResult<Lockingplan> returnValue)
        {
            if (IsNumberDuplicate(entity))
            {
                string message = string.Format(CultureInfo.CurrentUICulture, ErrorMessages.DuplicateLockingPlanNumber, entity.LockingplanNumber);
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(numberPropertyName, message));
            }
        }

        private bool IsNumberDuplicate(Lockingplan entity)
        {
            return GetDataSet().Local.Any(p => p != entity && p.Id == 0 && p.LockingplanNumber == entity.LockingplanNumber && p.Imported == entity.Imported) |
                   GetDataSet().Any(p => p.Id != entity.Id && p.Id != 0 && p.LockingplanNumber == entity.LockingplanNumber && p.Imported == entity.Imported);
        }

        #endregion

        #endregion
    }
}
