using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Grid base for entity rows: blocks navigation while cells hold unsaved or invalid values and
    /// reloads or inserts rows after detail dialogs close.
    /// </summary>
    public abstract class GridViewModelBase<TViewModel, TEntity> : GridViewModelBase<TViewModel> where TViewModel : class, IEntityViewModelWithDetails<TEntity>
        where TEntity : class, IEntity<int>
    {
        #region Constructor and Properties

        protected GridViewModelBase(IUiServicesFacade uiServices, IShellCommands shellCommands, ILogger logger)
            : base(uiServices, shellCommands, logger)
        {
            CellValueChangedCommand = new SafeRelayCommand<CellValueChangedEventArgs>(OnCellValueChangedCommand, logger);
        }

        /// <summary>
        /// Command to be resolved when the cell value changed can happen
        /// </summary>
        public ICommand CellValueChangedCommand { get; private set; }


        #endregion

        #region Method Overrides

        protected override bool CanExecute()
        {
            // A single selected row that is still new cannot be acted on, because it has not been
            // saved yet.
            return base.CanExecute() && (SelectedItems.Count != 1 || !SelectedItems[0].IsNew);
        }

        #endregion

        #region Cell Value Changed Method

        /// <summary>
        /// OnCellValueChangedCommand - method for "CellValueChanged" event
        /// Will block the page change when changes happend while in edit mode, because we do not
        /// want to have unsaved entities nor when an entity has been changed, but has not been
        /// validated.
        /// The Validation will be initiated by the control itself.
        /// </summary>
        protected void OnCellValueChangedCommand(CellValueChangedEventArgs eventArgs)
        {
            var viewModel = eventArgs.Row as IEditableEntityViewModel<TEntity>;

            if (viewModel == null)
            {
                return;
            }

            // A new row blocks navigation once a changed cell has a validation message; it is
            // never unblocked here, that happens on cancel.
            if (viewModel.IsNew)
            {
                if (!string.IsNullOrEmpty(viewModel[((CellValueEventArgs)eventArgs).Column.FieldName]))
                {
                    MessengerInstance.Send(new BlockNavigation { IsBlock = true });
                }

                return;
            }

            // Existing rows block navigation only while invalid, so correcting a value unblocks it
            // again.
            MessengerInstance.Send(new BlockNavigation { IsBlock = !viewModel.Validate() });
        }

        #endregion

        #region Auxiliary Methods (Refresh grid)

        protected override void OnDetailClosed(ModalDialogClosedMessage<TViewModel> closedMessage)
        {
            this.RefreshRow(closedMessage);
        }

        /// <summary>
        /// Refreshes the specified Row
        /// </summary>
        protected void RefreshRow<TOtherViewModel>(ModalDialogClosedMessage<TOtherViewModel> closedMessage)
            where TOtherViewModel : class, IEntityViewModel<TEntity>
        {
            try
            {
                // If nothing has been edited, we don't need to reload anything.
                var otherViewModel = closedMessage?.Parameters;
                // A null parameter means the dialog closed without edits, so no reload is needed.
                if(otherViewModel == null) { return; }

                RefreshRowByEntityId(closedMessage.Parameters.Id);
            }
            catch (Exception e)
            {
                Logger.Error($"{this}: RefreshRow failed. {e}");
            }
        }

        /// <summary>
        /// Refreshes the Row affected (by id). If the entity is not in the
        /// grid (either because a new one or a filter hide it after editing)
        /// the entity is inserted on the grid. 
        /// </summary>
        /// <param name="entityId">Id of the updated entity</param>
        protected override void RefreshRowByEntityId(int entityId)
        {
            try
            {
                var existingItem = this.Data.FirstOrDefault(m => m.Id == entityId);

                // Add the new item to the data grid if it is not there.
                // This could happen, because afte 2 inserts of new entities, we do a resort
                // based on the id, which could lead to moving(=deleting in terms of the grid)
                // the last entity from the view that has been inserted, so we need to insert
                // it again.
                // This also has the nice effect, that if we have grids that are connected, we
                // can content for the grids being in different states, so the user 
                // doesn't need to refresh every time, but gets the updated version immediately.
                if (existingItem == null)
                {
                    // The new row is selected and focused so the user sees the entity just saved,
                    // even if it was filtered out or pushed away by resorting.
                    var newItem = this.AddEntity(entityId);

                    this.SelectedItems.Clear();
                    this.SelectedItems.Add(newItem);
                    this.FocusedItem = newItem;
                    this.RaisePropertyChanged(() => this.FocusedItem);
                    
                    return;
                }

                // Rows that can reload themselves by id do so; others get a freshly fetched
                // entity.
                var resetEntity = existingItem as IResetEntity;
                if (resetEntity != null)
                {
                    resetEntity.ResetEntity(entityId);
                }
                else
                {
                    var entity = this.GetEntity(existingItem.Id);
                    existingItem.SetEntity(entity);
                }

                existingItem.RaisePropertyChanged();

                // Busy stays on until the expanded details have finished reloading asynchronously.
                this.IsBusy = true;
                existingItem.RefreshExpandedDetails(() =>
                {
                    this.IsBusy = false;
                });
            }
            catch (Exception e)
            {
                Logger.Error($"{this}: RefreshRowByEntityId failed. {e}");
            }
        }

        /// <summary>
        /// Adds the entity to the grid
        /// </summary>
        private TViewModel AddEntity(int id)
        {
            var newEntity = this.GetEntity(id);
            var newItem = this.CreateEmptyViewModel();
            
            newItem.SetEntity(newEntity);
            
            this.Data.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// Gets the entity from the database.
        /// </summary>
        protected virtual TEntity GetEntity(int id)
        {
            // Returns null unless overridden, so AddEntity and the non-reset path would set an
            // empty entity.
            return default(TEntity);
        }
        #endregion
    }
}
