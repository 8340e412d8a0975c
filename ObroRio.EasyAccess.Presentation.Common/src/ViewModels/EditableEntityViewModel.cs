using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Entity view model with an edit cycle that saves or reverts through a unit of work.
    /// </summary>
    public abstract class EditableEntityViewModel<TEntity> : EntityValidatingViewModel<TEntity>, 
        IEditableEntityViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        #region Private Fields
        private readonly ViewModelParameters viewModelParameters;
        private bool isInEditMode;
        #endregion

        #region Constructors and Properties

        protected EditableEntityViewModel(IEntityManipulator<TEntity, int> manipulator, 
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServicesFacade,
            ViewModelParameters viewModelParameters = null)
            : base(manipulator)
        {
            if (unitOfWork == null)
            {
                throw new ArgumentNullException(nameof(unitOfWork));
            }

            if (uiServicesFacade == null)
                throw new ArgumentNullException(nameof(uiServicesFacade));

            this.Manipulator = manipulator;
            this.UnitOfWork = unitOfWork;
            this.UiServices = uiServicesFacade;
            this.viewModelParameters = viewModelParameters;
        }

        /// <summary>
        /// The entity manipulator instance.
        /// </summary>
        protected IEntityManipulator<TEntity, int> Manipulator { get; }

        /// <summary>
        /// The unit of work.
        /// </summary>
        public IUnitOfWorkService UnitOfWork { get; }

        /// <summary>
        /// Facade for IOSUiServices, DispatcherService, ModalOpenWindowService and FrameNavigationService 
        /// UI services services.
        /// </summary>
        protected IUiServicesFacade UiServices { get; }

        /// <summary>
        /// Shows the current edit mode of this view model.
        /// </summary>
        public bool IsInEditMode
        {
            get
            {
                return this.isInEditMode;
            }

            set
            {
                // Events are raised only on a real change, so bindings do not refresh for repeated
                // sets.
                if (this.isInEditMode == value)
                {
                    return;
                }

                isInEditMode = value;
                RaisePropertyChanged(() => this.IsInEditMode);
            }
        }

        /// <summary>
        /// Checks the dirty flag of the <see cref="UnitOfWork"/>.
        /// Use this value ONLY for view representation while editing.
        /// </summary>
        public bool IsDirty
        {
            get { return UnitOfWork.IsDirty; }
        }

        public bool OwnsUnitOfWork
        {
            // Without parameters the view model never owns the unit of work.
            get { return this.viewModelParameters != null && this.viewModelParameters.OwnsUnitOfWork; }
        }

        #endregion

        #region Edit cycle methods

        /// <summary>
        /// This method will save Entity in the database dealing with UnitOfWork.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public void EndEditAsync(Action<Exception> callback)
        {
            this.BusyService.IsBusyOn();

            // Exception from async save
            Exception exceptionFromSave = null;

            // store callers culture info
            var culture = Thread.CurrentThread.CurrentCulture;
            // Task.Run threads do not inherit the caller's culture, so both are copied for
            // localized messages raised by OnEndEdit.
            var uiCulture = Thread.CurrentThread.CurrentUICulture;

            Task.Run(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;

                OnEndEdit();

            }).ContinueWith((task) =>
            {
                try
                {
                    if (task.IsFaulted && task.Exception != null)
                    {
                        // Only the first inner exception is reported; the save is skipped when
                        // OnEndEdit fails.
                        exceptionFromSave = task.Exception.Flatten().InnerExceptions.First();

                        return;
                    }

                    try
                    {
                        // If we are here, we can continue with the save itself
                        ExecuteSave();
                    }
                    catch (Exception e)
                    {
                        exceptionFromSave = e;
                    }
                }
                finally
                {
                    // Busy is cleared and the callback runs on the dispatcher even when the save
                    // failed; a null exception means success.
                    this.BusyService.IsBusyOff();

                    if (callback != null)
                    {
                        UiServices.DispatcherService.Invoke(() =>
                        {
                            callback(exceptionFromSave);
                        });
                    }
                }
            });
        }

        public void BeginEdit()
        {
            this.IsInEditMode = true;
        }

        public void EndEdit()
        {
            this.OnEndEdit();
            this.ExecuteSave();
        }

        private void ExecuteSave()
        {
            // Only stored entities (id above 0) are marked modified; new ones are already added to
            // the unit of work.
            if (Id > 0)
            {
                var entityBase = Entity as EntityBase;
                
                if (entityBase != null)
                {
                    this.UnitOfWork.SetEntityTimestampModified(entityBase);
                }
                else
                {
                    this.UnitOfWork.SetEntityState(Entity, EntityState.Modified);
                }

            }

            // In mass edit the caller saves all rows at once, so this view model does not save.
            if (this.viewModelParameters == null || !this.viewModelParameters.IsInMassEdit)
            {
                // let the unit of work save the entities
                for (int i = 0; i <= 10; i++)
                {
                    try
                    {
                        UnitOfWork.SaveChanges();
                        break; // Success, no need to retry
                    }
                    catch (DbUpdateConcurrencyException e)
                    {
                        if (i == 10 || !this.HandleDbUpdateConcurrency(e.Entries.Single()))
                        {
                            throw;
                        }
                    }
                }
            }

            this.RaisePropertyChanged(string.Empty);
            // Cleared only after a successful save; an exception above leaves the view model in
            // edit mode.
            this.IsNew = false;
            this.IsInEditMode = false;
        }

        public void CancelEdit()
        {
            this.ErrorStack.Clear();

            this.OnCancelEdit();

            // When this view model owns the unit of work, reverting is left to the owner.
            if (this.viewModelParameters == null || !this.viewModelParameters.OwnsUnitOfWork)
            {
                this.Manipulator.RevertChanges(Entity);

                if (!this.IsNew)
                {
                    // New entities are not refreshed after revert, as they have no stored values
                    // to show.
                    this.RaisePropertyChanged();
                }

                // After revert change, maybe some of them was with relations and has cascade action
                // automatically removing the remaining changes. We must ensure no pending saves exists,
                // otherwise, these changes could be saved later creating a incorrect state in database.
                this.UnitOfWork.EnsureNoPendingChanges();
            }

            // Cancelling always lifts any navigation block set while cells were edited.
            this.MessengerInstance.Send(new BlockNavigation { IsBlock = false });
            this.IsInEditMode = false;
        }

        #endregion

        #region Virtual Methods

        protected virtual void OnEndEdit()
        {
            
        }

        protected virtual void OnCancelEdit()
        {
            
        }

        /// <summary>
        /// Return true once the conflict is resolved to retry the save; the default rethrows at
        /// once.
        /// </summary>
        protected virtual bool HandleDbUpdateConcurrency(DbEntityEntry entry)
        {
            return false;
        }

        #endregion
    }
}
