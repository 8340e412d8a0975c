/*
 * Represents a grid row that forwards every member to CurrentViewModel, which is either the
 * read-only view model or, during an edit, an editing view model resolved from a child scope.
 * BeginEdit opens the working scope from ScopeProvider, resolves the editing view model, loads or
 * creates its entity and swaps it in. EndEdit and CancelEdit forward to it, swap the read-only
 * model back and release the scope. Change notifications from whichever model is current are
 * raised again from the row, so bindings follow the swap. SetEntityViewModel must run before the
 * forwarding members are used.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using System;
using System.ComponentModel;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public abstract class GridRowViewModelBase<TViewModel, TEntity> : ViewModelBase,
        IEntityViewModelWithDetails<TEntity>,
        IViewModelWithDetails
        where TViewModel : class, IEntityViewModelWithDetails<TEntity>, IResetEntity
        where TEntity : class, IEntity<int>
    {
        /// <summary>
        /// This is the model restored after each edit, and only SetEntityViewModel assigns it.
        /// </summary>
        private TViewModel readonlyViewModel;

        protected IEditingScopeProvider ScopeProvider { get; }

        public bool IsExpanded => CurrentViewModel.IsExpanded;

        /// <summary>
        /// This is null until SetEntityViewModel runs, so the forwarding members throw
        /// NullReferenceException if they are used earlier.
        /// </summary>
        public TViewModel CurrentViewModel { get; private set; }

        public bool IsInEditMode => CurrentViewModel.IsInEditMode;

        public bool OwnsUnitOfWork => CurrentViewModel.OwnsUnitOfWork;

        public bool IsDirty => CurrentViewModel.IsDirty;

        public int Id => CurrentViewModel.Id;

        public TEntity Entity => CurrentViewModel.Entity;

        public bool IsNew => CurrentViewModel.IsNew;

        /// <summary>
        /// This is true when the last SetEntity call received null.
        /// </summary>
        public bool IsEmpty { get; private set; }

        public string Error => CurrentViewModel.Error;

        public string this[string columnName] => CurrentViewModel[columnName];

        protected GridRowViewModelBase(IEditingScopeProvider scopeProvider)
        {
            this.ScopeProvider = scopeProvider;
        }

        public void BeginEdit()
        {
            // The scope must exist before PrepareEditingViewModel resolves the editing view model
            // from it.
            this.ScopeProvider.BeginWorkingScope();
            PrepareEditingViewModel();
            // When this hook runs, CurrentViewModel is already the editing view model, but its
            // BeginEdit has not been called yet.
            OnBeginEdit();

            // forward to sub view model
            CurrentViewModel.BeginEdit();
        }

        protected virtual void OnBeginEdit()
        {
            
        }

        public void CancelEdit()
        {
            // forward to sub view model
            CurrentViewModel.CancelEdit();

            // Cancel is forwarded before the swap, so the editing view model handles it while it
            // is still current.
            ReleaseEditingViewModel();
            ReleaseEditingScope();
        }

        public void EndEdit()
        {
            // forward to sub view model
            CurrentViewModel.EndEdit();

            // keep id as cache for new entities
            var id = CurrentViewModel.Id;

            // The id was read before this swap. Afterwards CurrentViewModel is the read-only
            // model, which for a new row still holds Id 0.
            this.ReleaseEditingViewModel();
            this.ReleaseEditingScope();

            // The read-only model reloads the saved entity by the cached id. For example, a new
            // row saved as 42 loads entity 42.
            this.CurrentViewModel.ResetEntity(id);

            // Must be called after everything is done, so that the data has 
            // been updated already (otherwise we could load the data that we
            // have just updated and cancled).
            this.CurrentViewModel.RefreshExpandedDetails(null);
        }

        /// <summary>
        /// Release the scope that was used for editing the entity from the grid.
        /// This should clean up the dependencies injected for this (child) scope.
        /// </summary>
        private void ReleaseEditingScope()
        {
            // This ends the working scope opened in BeginEdit, after the editing view model has
            // been detached.
            this.ScopeProvider.ReleaseWorkingScope();
        }

        public void SetEntity(TEntity entity)
        {
            // During an edit CurrentViewModel is the editing view model, so replacing its entity
            // is refused.
            if (this.IsInEditMode)
            {
                throw new Exception("Cannot set entity while in edit mode.");
            }

            this.IsEmpty = entity == null;
            this.CurrentViewModel.SetEntity(entity);
        }

        public void SetEntityViewModel(TViewModel viewModel)
        {
            // The null check allows the first call, before any model exists, without reading
            // IsInEditMode on null.
            if (this.CurrentViewModel != null && this.IsInEditMode)
            {
                throw new Exception("Cannot set view model while editing.");
            }

            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            // The old model is unsubscribed first so that it no longer raises changes through this
            // row. The editing view model is dropped, and the new model becomes both read-only and
            // current.
            this.UnsubscribeFromCurrentViewModelPropertyChanged();
            this.readonlyViewModel = viewModel;
            this.CurrentViewModel = this.readonlyViewModel;
            this.SubscribeToCurrentViewModelPropertyChanged();
        }

        public void RaisePropertyChanged()
        {
            // An empty property name tells bindings that every property changed.
            this.RaisePropertyChanged(string.Empty);
        }

        public bool Validate()
        {
            return this.CurrentViewModel.Validate();
        }

        public bool IsValid
        {
            get { return this.CurrentViewModel.IsValid; }
        }

        public void SetValidationMessage(string property, string message)
        {
            this.CurrentViewModel.SetValidationMessage(property, message);
        }

        public void AppendValidationMessage(string property, string message)
        {
            this.CurrentViewModel.AppendValidationMessage(property, message);
        }

        public void DeleteValidationMessages(string property)
        {
            this.CurrentViewModel.DeleteValidationMessages(property);
        }

        public void RefreshExpandedDetails(Action doneCallback)
        {
            this.CurrentViewModel.RefreshExpandedDetails(doneCallback);
        }

        public void ExpandDetails(Action doneCallback = null)
        {
            ((IViewModelWithDetails)this.CurrentViewModel).ExpandDetails(null, doneCallback);
        }

        public void ExpandDetails(RowAllowEventArgs args, Action doneCallback = null)
        {
            ((IViewModelWithDetails)this.CurrentViewModel).ExpandDetails(args, doneCallback);
        }

        public void CollapseDetails(RowAllowEventArgs args)
        {
            this.CurrentViewModel.CollapseDetails(args);
        }

        public void EndEditAsync(Action<Exception> callback)
        {
            this.CurrentViewModel.EndEditAsync(callback);
        }

        private void GenericRowViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // In edit mode, notifications with no property name are not passed on. Named
            // properties are always forwarded.
            if (this.IsInEditMode && string.IsNullOrWhiteSpace(e.PropertyName))
            {
                return;
            }

            this.RaisePropertyChanged(e.PropertyName);
        }

        private void PrepareEditingViewModel()
        {
            // The editing view model is resolved from the working scope just opened by BeginEdit.
            var editingViewModel = ScopeProvider.Resolve<TViewModel>();

            // Id 0 means the row has no stored entity. The editing view model creates one only if
            // it implements ICreateEntityViewModel; otherwise it is used as resolved.
            if (this.CurrentViewModel.Id == 0)
            {
                (editingViewModel as ICreateEntityViewModel<TEntity>)?.CreateEntity();
            }
            else
            {
                // This loads the entity by the read-only model's Id, not the instance that the
                // read-only model holds.
                editingViewModel.ResetEntity(this.readonlyViewModel.Id);
            }

            this.UnsubscribeFromCurrentViewModelPropertyChanged();

            this.CurrentViewModel = editingViewModel;

            this.SubscribeToCurrentViewModelPropertyChanged();
        }

        private void ReleaseEditingViewModel()
        {
            this.UnsubscribeFromCurrentViewModelPropertyChanged();
            // This mirrors PrepareEditingViewModel by moving the subscription back to the
            // read-only model.
            this.CurrentViewModel = this.readonlyViewModel;
            this.SubscribeToCurrentViewModelPropertyChanged();
        }

        private void SubscribeToCurrentViewModelPropertyChanged()
        {
            // This covers the first SetEntityViewModel call, when there is no previous model to
            // detach.
            if (CurrentViewModel == null) { return; }
            this.CurrentViewModel.PropertyChanged += GenericRowViewModelPropertyChanged;
        }

        private void UnsubscribeFromCurrentViewModelPropertyChanged()
        {
            if (CurrentViewModel == null) { return; }
            this.CurrentViewModel.PropertyChanged -= GenericRowViewModelPropertyChanged;
        }
    }
}
