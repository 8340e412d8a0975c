namespace ObroRio.EasyAccess.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using ObroRio.EasyAccess.Data.Model.Calendars;
    using Model = ObroRio.EasyAccess.Data.Model;

    /// <summary>
    /// Provides operations to manage Lockingplans.
    /// </summary>
    public interface ILockingplanManager
    {
        /// <summary>
        /// Gets an IEntityManipulator for the Lockingplan.
        /// </summary>
        IEntityManipulator<Model.LockingPlans.Lockingplan, int> LockingplanManipulator { get; }

        /// <summary>
        /// Validates a whole Lockingplan entity.
        /// </summary>
        ValidationResult<Model.LockingPlans.Lockingplan> ValidateLockinplan(Model.LockingPlans.Lockingplan person);

        /// <summary>
        /// Validates a single property of the specified instance. It is recommended to use this to prevent unnecessary database hits.
        /// </summary>
        /// <returns>A <see cref="ValidationResult{Lockingplan}"/> containing all the errors, or if there are no creation errors, null.</returns>
        ValidationResult<Model.LockingPlans.Lockingplan> ValidateLockingplanProperty(Model.LockingPlans.Lockingplan person, Expression<Func<Model.LockingPlans.Lockingplan, object>> propertyDescriptor);

        /// <summary>
        /// Reverts all changes made to the object. All values shall be the same as when object was loaded for the first time.
        /// </summary>
        void RevertChanges(object untypedEntity);

        /// <summary>
        /// Gets the details of currently opened Lockingplan.
        /// </summary>
        Model.LockingPlans.Lockingplan GetCurrentLockingplanDetails();

        /// <summary>
        /// Gets the details of specific Lockingplan.
        /// </summary>
        /// <param name="lockingplanId">The Lockingplan id.</param>
        Model.LockingPlans.Lockingplan GetLockingplanWithDetails(int lockingplanId);

        /// <summary>
        /// Gets the Lockingplan together with its holiday types.
        /// </summary>
        Tuple<Model.LockingPlans.Lockingplan, IEnumerable<CalendarHolidayType>> GetLockingPlanWithHolidayTypeDetails();

        /// <summary>
        /// Gets a list of available locking plans (without in-one-site-plans).
        /// </summary>
        IEnumerable<LockingPlanInfo> GetAvailableLockingPlans();

        /// <summary>
        /// Gets a list of available locking plans (without in-one-site-plans).
        /// </summary>
        IEnumerable<LockingPlanInfo> GetAvailableLockingPlans(bool demoPlanOnly , bool licensedMechanik);

        /// <summary>
        /// Gets a list of existing locking plans (including in-one-site-plans).
        /// </summary>
        IEnumerable<LockingPlanInfo> GetAllLockingplanInfos();

        /// <summary>
        /// Gets a list of available locking plans (without in-one-site-plans).
        /// </summary>
        IEnumerable<LockingPlanInfo> GetAllLockingplanInfos(bool demoPlanOnly, bool licensedMechanik);

        /// <summary>
        /// Gets a list of available locking plans (without in-one-site-plans).
        /// use this method to get all locking plans for data sync.
        /// </summary>
        IEnumerable<Model.LockingPlans.Lockingplan> GetAllLockingPlans();

        /// <summary>
        /// Gets details of locking plan based on id.
        /// </summary>
        /// <param name="lockingplanId">The lockingplan id.</param>
        Model.LockingPlans.Lockingplan GetLockingplanById(int lockingplanId);

        /// <summary>
        /// Updates the Lockingplan.
        /// </summary>
        /// <param name="entity">The Lockingplan to be updated.</param>
        void UpdateLockingPlan(Model.LockingPlans.Lockingplan entity);

        /// <summary>
        /// Creates a new Lockingplan.
        /// </summary>
        Model.LockingPlans.Lockingplan CreateNewLockingPlan();

        /// <summary>
        /// Gets all mechanical systems.
        /// </summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        IEnumerable<Model.LockingPlans.MechanicalSystem> GetAllMechanicalSystems(bool refresh = false);

        /// <summary>
        /// Gets yet all planning types.
        /// </summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        IEnumerable<Model.LockingPlans.PlanningType> GetAllPlanningTypes(bool refresh = false);

        /// <summary>Gets all media philosophy ids and names.</summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        /// <returns>All <see cref="Model.LockingPlans.MediumPhilosophy"/> ids and their corresponding names.</returns>
        IDictionary<int, string> GetMediaPhilosophyIdsAndNames(bool refresh = false);

        /// <summary>
        /// Gets yet all mechanical systems ids and names.
        /// </summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        IDictionary<int, string> GetMechanicalSystemIdsAndNames(bool refresh = false);

        /// <summary>
        /// Gets planning type ids and names on dictionary form.
        /// </summary>
        /// <param name="refresh">if true the value is always loaded from the database</param>
        /// <returns>A dictionary of all <see cref="Model.LockingPlans.PlanningType"/> ids and names.</returns>
        IDictionary<int, string> GetPlanningTypeIdsAndNames(bool refresh = false);
    }
}
