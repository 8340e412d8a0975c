/*
 * Wraps an IUnitOfWork so that every save is tagged with the current user's locking plan id. Both
 * SaveChanges overloads ask the current user manager for that id at call time and pass it to the
 * unit of work, the second one together with a log callback. The other members, the tracking
 * flags, entity state setters and change tracking switches, forward unchanged to the wrapped unit
 * of work.
 */
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Common.Services
{
    public class UnitOfWorkService : IUnitOfWorkService
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly ICurrentUserManager currentUserManager;

        public UnitOfWorkService(IUnitOfWork unitOfWork, ICurrentUserManager currentUserManager) 
        { 
            this.unitOfWork = unitOfWork;
            this.currentUserManager = currentUserManager;
        }

        public bool NoTracking => this.unitOfWork.NoTracking;

        public bool IsDirty => this.unitOfWork.IsDirty;

        /// <summary>
        /// Hands out the same instance this service forwards to, so changes made through either one
        /// are shared.
        /// </summary>
        public IUnitOfWork UnitOfWork
        {
            get { return this.unitOfWork; }
        }

        public int SaveChanges()
        {
            // The id is read on each call rather than stored, so a switch of the user's current
            // locking plan applies from the next save on.
            var lockingPlanId = this.currentUserManager.GetCurrentLockingplanId();
            return this.unitOfWork.SaveChanges(lockingPlanId);
        }

        public int SaveChanges(Action<string> logAction)
        {
            // Same lookup as the overload above, with the log callback passed through untouched.
            var lockingPlanId = this.currentUserManager.GetCurrentLockingplanId();
            return this.unitOfWork.SaveChanges(lockingPlanId, logAction);
        }

        public void SetEntityState(object entity, EntityState state)
        {
            this.unitOfWork.SetEntityState(entity, state);
        }

        public void SetEntityTimestampModified<TModel>(TModel entity) where TModel : EntityBase
        {
            this.unitOfWork.SetEntityTimestampModified(entity);
        }

        public void SetEntityPropertyModified<TModel, TProperty>(TModel entity, Expression<Func<TModel, TProperty>> propertyExpression)
            where TModel : class, IEntity<int>
        {
            this.unitOfWork.SetEntityPropertyModified(entity, propertyExpression);
        }

        public void EnsureNoPendingChanges()
        {
            this.unitOfWork.EnsureNoPendingChanges();
        }

        public void ActivateChangeTracking()
        {
            this.unitOfWork.ActivateChangeTracking();
        }

        public void DeactivateChangeTracking()
        {
            this.unitOfWork.DeactivateChangeTracking();
        }
    }
}
