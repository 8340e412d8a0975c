using System;
using Autofac;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;
using LockingPlanEditException = ObroRio.EasyAccess.Common.Core.Exceptions.LockingPlanEditException;
using System.Data.Entity.Infrastructure;
using CommonStrings = ObroRio.EasyAccess.Common.Localization.Presentation.Common.CommonStrings;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Base-class for all the the viewmodels of the detail views.
    /// </summary>
    /// <typeparam name="TViewModel">The generic type of the entity view model</typeparam>
    /// <typeparam name="TEntity">The generic entity type derived from IEntity.</typeparam>
    public class DetailViewModel<TViewModel, TEntity> : ViewModelBase, IDetailViewModel<TViewModel>, IInfoBarProvider
        where TViewModel : class, IEditableEntityViewModel<TEntity>
        where TEntity : class, IEntity<int>
    {
        /// <summary>
        /// The logger instance.
        /// </summary>
        protected readonly ILogger Logger;

        /// <summary>
        /// The ui services.
        /// </summary>
        protected IUiServicesFacade UiServices { get; }

        /// <summary>
        /// Stored without a null check, unlike the other fields. Read it through EntityViewModel,
        /// which runs the setter's hooks.
        /// </summary>
        private TViewModel entityViewModel;

        private string dialogTitle;
        private bool canSave;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="logger">The logger to use.</param>
        /// <param name="infobarService">The infobar service.</param>
        /// <param name="uiServices">The ui services.</param>
        public DetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
        {
            // The logger and the info bar service are both required. uiServices is stored as
            // passed, even if it is null.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (infobarService == null)
            {
                throw new ArgumentNullException("infobarService");
            }

            Logger = logger;
            InfoBar = infobarService;
            UiServices = uiServices;

            // The save command's availability is re-evaluated only when RaiseCanExecuteChanged is
            // called. So a change to canSave or to the entity's busy state shows in the UI only
            // after that call.
            SaveCommand = new SafeRelayCommand(SaveEntityAndClose, SaveCommandCanExecute);
            CancelEditingCommand = new SafeRelayCommand(CancelChanges, Logger);
            // Saving starts out allowed. In this class only ProcessOnSaveException sets canSave to
            // false, and nothing here sets it back. After a failed save the command stays disabled
            // unless a subclass overrides OnSaveCommandCanExecute.
            canSave = true;
        }

        #region Commands

        /// <summary>
        /// Command to save entity and close.
        /// This command should be used by user for saving entity.
        /// </summary>
        public SafeRelayCommand SaveCommand { get; private set; }

        /// <summary>
        /// Command to cancel editing and to close.
        /// This command should be used for cancelling unsaved changes.
        /// This command should be used by user for cancelling changes.
        /// </summary>
        public System.Windows.Input.ICommand CancelEditingCommand { get; private set; }

        #endregion

        #region Properties and methods

        /// <summary>
        /// Property for editable entity view model.
        /// </summary>
        public TViewModel EntityViewModel
        {
            get { return entityViewModel; }
            set
            {
                // InitializeObjects runs before the new value is stored, so overrides still see
                // the previous entity view model. On the first assignment that is null.
                InitializeObjects();

                entityViewModel = value;
                // BeginEdit is called on the new value. Assigning null therefore throws, unless a
                // subclass overrides BeginEditOnSetEntityViewModel.
                BeginEditOnSetEntityViewModel();
                RaisePropertyChanged(() => EntityViewModel);
            }
        }

        /// <summary>
        /// Property for dialog title.
        /// </summary>
        public string DialogTitle
        {
            get { return dialogTitle; }

            set
            {
                Set(() => DialogTitle, ref dialogTitle, value);
            }
        }

        /// <summary>
        /// Infobar service.
        /// </summary>
        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        ///  Returns true if user is adding new entity, false otherwise.
        /// </summary>
        public bool IsAdding
        {
            get { return EntityViewModel != null && EntityViewModel.IsNew; }
        }

        /// <summary>
        /// Initializes all the objects that are required before initilizing EntityViewModel.
        /// </summary>
        public virtual void InitializeObjects()
        {
        }

        /// <summary>
        /// Begin edit after entity is loaded.
        /// </summary>
        protected virtual void BeginEditOnSetEntityViewModel()
        {
            entityViewModel.BeginEdit();
        }

        /// <summary>
        /// Sets info bar message and type to error.
        /// </summary>
        /// <param name="message">Message to show.</param>
        public void SetError(string message)
        {
            InfoBar.SetError(message);
        }

        /// <summary>
        /// Sets info bar message and type to warning.
        /// </summary>
        /// <param name="message">Message to show.</param>
        public void SetWarning(string message)
        {
            InfoBar.SetWarning(message);
        }

        /// <summary>
        /// Resets all info bar variables.
        /// </summary>
        public void ClearInfoBar()
        {
            InfoBar.ClearInfoBar();
        }

        private bool SaveCommandCanExecute()
        {
            // Saving needs a loaded entity that is not empty and not busy, and the subclass hook
            // must also agree. Any one failing condition disables the command.
            return EntityViewModel != null && !EntityViewModel.IsEmpty && !EntityViewModel.IsBusy && OnSaveCommandCanExecute();
        }

        protected virtual bool OnSaveCommandCanExecute()
        {
            return canSave;
        }

        protected virtual void OnDetailClosing()
        {
        }

        /// <summary>
        /// Sends dialog close message.
        /// </summary>
        protected virtual void SendCloseMessageOnSave()
        {
            // The save message carries the edited view model. The cancel message below carries
            // null, which lets receivers tell a save from a cancel.
            MessengerInstance.Send(new ModalDialogClosedMessage<TViewModel>(entityViewModel));
        }

        /// <summary>
        /// Sends dialog close message.
        /// </summary>
        protected virtual void SendCloseMessageOnCancel()
        {
            MessengerInstance.Send<ModalDialogClosedMessage<TViewModel>>(new ModalDialogClosedMessage<TViewModel>(default(TViewModel)));
        }

        /// <summary>
        /// Validates the entity and sets a proper error message if validation fails.
        /// </summary>
        /// <returns>true if validation succeeded, false otherwise.</returns>
        public virtual bool Validate()
        {
            try
            {
                // An exception thrown during validation is logged and counts as a failed
                // validation. It is not passed on to the caller.
                return EntityViewModel.Validate();
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Couldnt validate this Viewmodel {0}", ToString());
                return false;
            }
        }

        private void SaveEntityAndClose()
        {
            SaveEntity(OnEndSaveCallback);
        }

        /// <summary>
        /// Saves the edited object and closes the detail view.
        /// </summary>
        /// <param name="endEditExceptionHandler">The exception handler to process errors while ending the edit of an entity</param>
        protected void SaveEntity(Action<Exception> endEditExceptionHandler)
        {
            // A failed validation keeps the dialog open and shows the entity's own Error text. No
            // save is attempted.
            if (!Validate())
            {
                SetError(EntityViewModel.Error);
                return;
            }

            // The save runs asynchronously and reports its outcome through the handler.
            // OnEndSaveCallback treats a null exception as success.
            EntityViewModel.EndEditAsync(endEditExceptionHandler);
        }

        /// <summary>
        /// Checks result of saved entity.
        /// </summary>
        /// <param name="exception">Exception that occured while saving.</param>
        protected virtual void OnEndSaveCallback(Exception exception)
        {
            // No exception occured.
            if (exception == null)
            {
                // close infobar
                ClearInfoBar();
                Logger.Debug("Saving changes on {0} : {1}", typeof(TEntity), EntityViewModel.Id);

                // The subclass hook runs before the close message is sent, so its cleanup happens
                // while the dialog is still open.
                OnDetailClosing();

                SendCloseMessageOnSave();
            }
            else
            {
                ProcessOnSaveException(exception);
            }
        }

        /// <summary>
        /// Processes the exception on saving entity.
        /// </summary>
        /// <param name="exception">Exception that occured while saving.</param>
        protected void ProcessOnSaveException(Exception exception)
        {
            // Once a save has failed, saving stays disabled. The command is told to re-query so
            // the button updates at once.
            canSave = false;
            SaveCommand.RaiseCanExecuteChanged();

            // The specific exception types are checked first. Anything else falls through to the
            // generic save error.
            if (exception is LockingPlanEditException)
            {
                SetError(CommonStrings.ErrorLockingPlanNotEditable);
                Logger.Error(exception, "Locking plan not editable error while saving entity {0} / {1} failed", typeof(TEntity), EntityViewModel.Id);
            }
            else if (exception is System.Data.Entity.Infrastructure.DbUpdateConcurrencyException)
            {
                SetError(CommonStrings.ErrorConcurencySaveEntity);
                Logger.Error(exception, "Concurrency error while saving entity {0} / {1} failed", typeof(TEntity), EntityViewModel.Id);
            }
            else
            {
                SetError(CommonStrings.ErrorSaveEntity);
                Logger.Error(exception, "Saving entity {0} / {1} failed", typeof(TEntity), EntityViewModel.Id);
            }
        }

        /// <summary>
        /// Cancels changes and closes the detail edit view.
        /// </summary>
        public virtual void CancelChanges()
        {
            ContinueCancelChanges();
        }

        private void ContinueCancelChanges()
        {
            try
            {
                // If CancelEdit throws, the dialog stays open and shows an error. No close message
                // is sent.
                EntityViewModel.CancelEdit();
            }
            catch (Exception exception)
            {
                SetError(CommonStrings.CancelFailed);
                Logger.Error(exception, "Canceling changes on entity {0} / {1} failed", typeof(TEntity), EntityViewModel.Id);
                return;
            }

            // close infobar
            ClearInfoBar();
            Logger.Debug("Canceled all changes on {0} : {1}", typeof(TEntity), EntityViewModel.Id);

            OnDetailClosing();

            SendCloseMessageOnCancel();
        }

        #endregion
    }
}
