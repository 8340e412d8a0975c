/*
 * Connects an ILockingplanManager to the generic manipulator and validator contracts for
 * Lockingplan. Creating, validating, saving and reverting each make one call to that manager.
 * Saving is routed to the manager's update method rather than to a combined insert-or-update
 * method.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class LockingPlanManipulator : IEntityManipulator<Lockingplan, int>,
                                          IEntityValidator<Lockingplan, int>
    {
        private readonly ILockingplanManager lockinplanManager;

        public LockingPlanManipulator(ILockingplanManager lockinplanManager)
        {
            this.lockinplanManager = lockinplanManager;
        }

        /// <summary>
        /// The contract's insert-or-update maps to UpdateLockingPlan. Whether a plan just returned
        /// by CreateNew gets inserted there depends entirely on that manager method.
        /// </summary>
        public void InsertOrUpdate(Lockingplan entity)
        {
            lockinplanManager.UpdateLockingPlan(entity);
        }

        public ValidationResult<Lockingplan> ValidateProperty(Lockingplan entity,
                                                              Expression<Func<Lockingplan, object>> propertyDescriptor)
        {
            return lockinplanManager.ValidateLockingplanProperty(entity, propertyDescriptor);
        }

        public ValidationResult<Lockingplan> Validate(Lockingplan entity)
        {
            return lockinplanManager.ValidateLockinplan(entity);
        }

        /// <summary>
        /// The untyped object is passed on without a cast, so the manager decides what it accepts.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            lockinplanManager.RevertChanges(untypedEntity);
        }

        public Lockingplan CreateNew()
        {
            return lockinplanManager.CreateNewLockingPlan();
        }
    }
}
