/*
 * Base view model for mass editing. Items are split between ItemsToEdit and ItemsNotToEdit, and
 * the Assign and Unassign commands move the selected rows between them. Values chosen for the
 * whole group are stored by property name and applied to every item in ItemsToEdit. Derived
 * classes store and drop values through the expression-based helpers, seed the edit list with
 * MoveToEdit and finish with EndEdit. Items entering the edit list receive all stored values,
 * items leaving it have their changes reverted, and Clean empties every list and all stored
 * values.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public abstract class MassEditViewModel<TViewModel> : ViewModelBase, IMassEditViewModel<TViewModel>, IInfoBarProvider
        where TViewModel : IEntityViewModel, IValidatingViewModel, IRevertable
    {
        private BindingList<TViewModel> itemsToEdit;
        public BindingList<TViewModel> ItemsToEdit
        {
            get { return itemsToEdit; }
            protected set
            {
                itemsToEdit = value;
                RaisePropertyChanged(() => ItemsToEdit);
            }
        }

        private BindingList<TViewModel> itemsNotToEdit;
        public BindingList<TViewModel> ItemsNotToEdit
        {
            get { return itemsNotToEdit; }
            protected set
            {
                itemsNotToEdit = value;
                RaisePropertyChanged(() => ItemsNotToEdit);
            }
        }

        private BindingList<TViewModel> selectedInToEdit;
        public BindingList<TViewModel> SelectedInToEdit
        {
            get { return selectedInToEdit; }
            protected set
            {
                selectedInToEdit = value;
                RaisePropertyChanged(() => SelectedInToEdit);
            }
        }

        private BindingList<TViewModel> selectedInNotToEdit;
        public BindingList<TViewModel> SelectedInNotToEdit
        {
            get { return selectedInNotToEdit; }
            protected set
            {
                selectedInNotToEdit = value;
                RaisePropertyChanged(() => SelectedInNotToEdit);
            }
        }

        private int selectedInToEditFocusedRowHandle;
        public int SelectedInToEditFocusedRowHandle
        {
            get { return selectedInToEditFocusedRowHandle; }
            set
            {
                selectedInToEditFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedInToEditFocusedRowHandle);
            }
        }

        private int selectedInNotToEditFocusedRowHandle;
        public int SelectedInNotToEditFocusedRowHandle
        {
            get { return selectedInNotToEditFocusedRowHandle; }
            set
            {
                selectedInNotToEditFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedInNotToEditFocusedRowHandle);
            }
        }
        
        public ICommand AssignCommand { get; private set; }

        public ICommand UnassignCommand { get; private set; }

        public IUiServicesFacade UiServicesFacade { get; private set; }

        public IInfoBarService InfoBar { get; private set; }

        /// <summary>
        /// Ordered name/value pairs with at most one entry per property name, because
        /// SetMassEditValue removes an existing entry before adding. Newly assigned items receive
        /// the values in this order.
        /// </summary>
        private List<KeyValuePair<string, object>> MassEditedValues { get; set; }

        protected MassEditViewModel(IUiServicesFacade uiServicesFacade, IInfoBarService infoBarService, IMessenger messenger)
            : base(messenger)
        {
            UiServicesFacade = uiServicesFacade;
            InfoBar = infoBarService;
            this.itemsToEdit = new BindingList<TViewModel>();
            this.itemsNotToEdit = new BindingList<TViewModel>();
            this.selectedInToEdit = new BindingList<TViewModel>();
            this.selectedInNotToEdit = new BindingList<TViewModel>();
            this.MassEditedValues = new List<KeyValuePair<string, object>>();

            AssignCommand = new SafeRelayCommand(AssignExecute, AssignCanExecute);
            UnassignCommand = new SafeRelayCommand(UnassignExecute, UnassignCanExecute);
        }

        public abstract void EndEdit();

        /// <summary>
        /// The expression overloads turn a selector such as vm =&gt; vm.Name into its property
        /// name, which is the key used for storing, applying and reverting.
        /// </summary>
        protected void SetMassEditValue<TProperty>(Expression<Func<TViewModel, TProperty>> propertyExpression, object value)
        {
            SetMassEditValue(this.GetPropertyName(propertyExpression), value);
        }

        protected object GetMassEditValue<TProperty>(Expression<Func<TViewModel, TProperty>> propertyExpression)
        {
            return GetMassEditValue(this.GetPropertyName(propertyExpression));
        }

        protected void RemoveMassEditValue<TProperty>(Expression<Func<TViewModel, TProperty>> propertyExpression, bool validation = true)
        {
            RemoveMassEditValue(this.GetPropertyName(propertyExpression), validation);
        }

        private string GetPropertyName<TProperty>(Expression<Func<TViewModel, TProperty>> propertyExpression)
        {
            return PropertyHelper.GetPropertyName(propertyExpression);
        }

        /// <summary>
        /// Called once per batch, after the items are already in ItemsToEdit and have already been
        /// given the stored values by the caller.
        /// </summary>
        protected virtual void OnAssigned(TViewModel[] assignedItems)
        {
            foreach (var viewModel in assignedItems)
            {
                this.SetStoredValues(viewModel);
            }
        }

        /// <summary>
        /// Called once per batch, after UnassignExecute has moved the items back to ItemsNotToEdit
        /// and reverted each one.
        /// </summary>
        protected virtual void OnUnassigned(TViewModel[] unassignedItems)
        {
            foreach (var viewModel in unassignedItems)
            {
                viewModel.RevertChanges();
            }
        }

        /// <summary>
        /// Ids not found in ItemsNotToEdit are skipped. For example, Ids 4 and 8 with only 4
        /// unassigned move just item 4 and pass [item 4] to OnAssigned. OnAssigned still runs, with
        /// an empty array, when nothing matched, and it runs while both lists' events are
        /// postponed.
        /// </summary>
        protected void MoveToEdit(IEnumerable<int> entityIds)
        {
            using (new BindingListEventsPostponer<TViewModel>(this.ItemsNotToEdit, this.ItemsToEdit))
            {
                List<TViewModel> assignedItems = new List<TViewModel>();
                foreach (var entityId in entityIds)
                {
                    var itemToEdit = this.ItemsNotToEdit.FirstOrDefault(vm => vm.Id == entityId);
                    if (itemToEdit != null)
                    {
                        this.ItemsNotToEdit.Remove(itemToEdit);
                        this.ItemsToEdit.Add(itemToEdit);
                        this.SetStoredValues(itemToEdit);
                        assignedItems.Add(itemToEdit);
                    }
                }

                this.OnAssigned(assignedItems.ToArray());
            }
        }

        /// <summary>
        /// Only list contents are cleared; items removed from ItemsToEdit here keep whatever
        /// mass-edited values were already applied to them.
        /// </summary>
        protected virtual void Clean()
        {
            this.ItemsToEdit.Clear();
            this.ItemsNotToEdit.Clear();
            this.SelectedInToEdit.Clear();
            this.SelectedInNotToEdit.Clear();
            this.MassEditedValues.Clear();
        }

        private object GetMassEditValue(string propertyName)
        {
            // Returns null both for a name that is not stored and for a stored null value, so the
            // two cases look the same to callers.
            if (this.MassEditedValues.Any(v => v.Key.Equals(propertyName)))
            {
                return this.MassEditedValues.First(v => v.Key.Equals(propertyName)).Value;
            }

            return null;
        }
        
        private void SetMassEditValue(string propertyName, object value)
        {
            // remove old
            if (this.MassEditedValues.Any(v => v.Key.Equals(propertyName)))
            {
                // Replacing the entry keeps one per name, but the new pair goes to the end of the
                // list. The value is then pushed to every item currently in ItemsToEdit.
                this.MassEditedValues.Remove(this.MassEditedValues.First(v => v.Key.Equals(propertyName)));
            }

            // add new
            KeyValuePair<string, object> newValue = new KeyValuePair<string, object>(propertyName, value);
            this.MassEditedValues.Add(newValue);
            this.SetMassEditValueToAllItem(newValue);
        }

        private void RemoveMassEditValue(string propertyName, bool validation)
        {
            // remove
            var value = this.MassEditedValues.FirstOrDefault(v => v.Key.Equals(propertyName));
            // KeyValuePair is a struct, so FirstOrDefault returns a pair with a null Key when
            // nothing matches; that case makes the call a no-op.
            if (string.IsNullOrEmpty(value.Key))
            {
                return;
            }

            this.MassEditedValues.Remove(value);
            // Each edited item reverts only this property through RevertChange and is given the
            // validation flag; items in ItemsNotToEdit are not touched.
            this.RevertMassEditValueOnAllItems(value, validation);
        }

        /// <summary>
        /// Applies the stored values in list order; with none stored, the item is left unchanged.
        /// </summary>
        private void SetStoredValues(TViewModel viewModel)
        {
            foreach (var item in this.MassEditedValues)
            {
                PropertyHelper.SetPropertyValue(viewModel, item.Key, item.Value);
            }
        }

        private void SetMassEditValueToAllItem(KeyValuePair<string, object> massEditedValue)
        {
            var postponers = new List<BindingList<TViewModel>>
            {
                this.itemsToEdit
            };

            // ItemsToEdit events are postponed while every item gets the value; items in
            // ItemsNotToEdit receive it only when they are later assigned.
            using (new BindingListEventsPostponer<TViewModel>(postponers, this.UiServicesFacade.DispatcherService))
            {
                foreach (var viewModel in this.ItemsToEdit)
                {
                    PropertyHelper.SetPropertyValue(viewModel, massEditedValue.Key, massEditedValue.Value);
                }
            }
        }

        private void RevertMassEditValueOnAllItems(KeyValuePair<string, object> massEditedValue, bool validation)
        {
            foreach (var viewModel in this.ItemsToEdit)
            {
                viewModel.RevertChange(massEditedValue.Key, validation);
            }
        }

        #region Commands

        private void AssignExecute()
        {
            var postponers = new List<BindingList<TViewModel>>()
            {
                this.ItemsNotToEdit,
                this.ItemsToEdit,
                this.SelectedInToEdit,
                this.SelectedInNotToEdit,
            };

            using (new BindingListEventsPostponer<TViewModel>(postponers))
            {
                // The snapshot fixes which items move and is reused for OnAssigned; all four lists
                // have events postponed for the whole batch.
                var itemsToMove = this.SelectedInNotToEdit.ToList();
                foreach (var viewModel in itemsToMove)
                {
                    this.ItemsToEdit.Add(viewModel);
                    this.ItemsNotToEdit.Remove(viewModel);
                    this.SetStoredValues(viewModel);
                }

                this.OnAssigned(itemsToMove.ToArray());
            }

            // The selection is cleared after the postponed block ends, so the moved items stop
            // counting as selected and AssignCanExecute becomes false.
            this.SelectedInNotToEdit.Clear();
            this.SelectedInNotToEditFocusedRowHandle = -1; //<= The last focused row is not indexed after ClearAndResetBindings.
        }

        private void UnassignExecute()
        {
            var postponers = new List<BindingList<TViewModel>>()
            {
                this.ItemsNotToEdit,
                this.ItemsToEdit,
                this.SelectedInToEdit,
                this.SelectedInNotToEdit,
            };

            using (new BindingListEventsPostponer<TViewModel>(postponers))
            {
                var itemsToMove = this.SelectedInToEdit.ToList();
                foreach (var viewModel in itemsToMove)
                {
                    this.ItemsNotToEdit.Add(viewModel);
                    this.ItemsToEdit.Remove(viewModel);
                    // Reverting all changes drops the mass-edited values as well as any other
                    // edits on the item.
                    viewModel.RevertChanges();
                }

                this.OnUnassigned(itemsToMove.ToArray());
            }

            this.SelectedInToEdit.Clear();
            this.SelectedInToEditFocusedRowHandle = -1; //<= The last focused row is not indexed after ClearAndResetBindings.
        }

        /// <summary>
        /// Assign is enabled only while at least one not-to-edit row is selected, and Unassign
        /// likewise only for the edit list.
        /// </summary>
        private bool AssignCanExecute()
        {
            return this.SelectedInNotToEdit.Count > 0;
        }

        private bool UnassignCanExecute()
        {
            return this.SelectedInToEdit.Count > 0;
        }



        #endregion
    }
}
