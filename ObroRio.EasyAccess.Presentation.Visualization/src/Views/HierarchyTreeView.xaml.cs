/*
 * Code-behind for a tree list of hierarchy items that turns keys, mouse presses and drag-and-drop
 * into edits on a HierarchyTreeViewModel taken from the DataContext. A mouse press over a node
 * with a nonzero TreeId arms dragNode. The next preview mouse move starts a drag carrying that
 * node, and mouse up or the end of the drag clears it. On drop the dragged item is moved under the
 * node beneath the pointer and the view model validates the new structure. The change is then
 * either saved or rolled back to the backed-up parent values. The cellChanging flag keeps the
 * Return, Insert and Delete shortcuts from acting during a cell edit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;

using ObroRio.EasyAccess.Presentation.Visualization.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.Views
{
    /// <summary>
    /// Interaction logic for HierarchyTreeView.xaml
    /// </summary>
    public partial class HierarchyTreeView
    {
        /// <summary>
        /// Node pressed by the mouse and still waiting for a drag; null when no drag is armed.
        /// </summary>
        private TreeListNode dragNode;
        /// <summary>
        /// True between the grid's CellValueChanging and CellValueChanged events; while it is set,
        /// the key handler ignores shortcuts.
        /// </summary>
        private bool cellChanging;
        public HierarchyTreeView()
        {
            InitializeComponent();

            this.HierarchyList.Drop += HierarchyListOnDrop;
            this.HierarchyList.DragOver += HierarchyListOnDragOver;

            this.HierarchyList.MouseDown += HierarchyListOnMouseDown;
            this.HierarchyList.MouseUp += HierarchyListOnMouseUp;
            this.HierarchyList.PreviewMouseMove += HierarchyListOnPreviewMouseMove;
            this.HierarchyList.PreviewKeyDown += HierarchyListOnKeyDown;
            this.HierarchyList.View.CellValueChanging += ViewOnCellValueChanging;
            this.HierarchyList.View.CellValueChanged += ViewOnCellValueChanged;
        }

        private HierarchyTreeViewModel ViewModel
        {
            // Casts DataContext directly, so every handler that uses it needs a
            // HierarchyTreeViewModel there; any other non-null value throws InvalidCastException.
            get { return (HierarchyTreeViewModel) DataContext; }
        }

        private void ViewOnCellValueChanged(object sender, TreeListCellValueChangedEventArgs treeListCellValueChangedEventArgs)
        {
            this.cellChanging = false;
        }


        private void ViewOnCellValueChanging(object sender, TreeListCellValueChangedEventArgs treeListCellValueChangedEventArgs)
        {
            this.cellChanging = true;
        }

        /// <summary>
        /// On Return in an editable name box, pushes the typed text to its bound source at once
        /// instead of waiting for focus loss, then re-selects the item.
        /// </summary>
        private void HierarchyNameOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if ((this.ViewModel.SelectedItem.IsNameEditable) && (keyEventArgs.Key == Key.Return))
            {
                var textBox = (TextBox)sender;

                BindingExpression be = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);

                // The TextBox may have no binding on Text, in which case there is nothing to push.
                if (be != null)
                {
                    be.UpdateSource();
                }

                //Refresh grid

                var selectedItem = this.ViewModel.SelectedItem;

                // Switching the selection to the first hierarchy and back to the saved item
                // changes it twice; Hierarchies must hold at least one item for the index to
                // succeed.
                this.ViewModel.SelectedItem = this.ViewModel.Hierarchies[0];

                this.ViewModel.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// Maps Return to a new sibling, Insert to a new child and Delete to removing the selected
        /// branch.
        /// </summary>
        private void HierarchyListOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            // Shortcuts are skipped during a cell edit, while the selected item's name is being
            // edited, or when the view model is not editable, leaving the key to the grid.
            if (this.cellChanging || this.ViewModel.SelectedItem.IsNameEditable || !this.ViewModel.IsEditable)
            {
                return;
            }

            // Only the three mapped keys are marked handled; for example, an arrow key leaves
            // Handled false and keeps moving through the grid.
            bool isHandled = true;

            switch (keyEventArgs.Key)
            {
                case Key.Return:
                    ViewModel.CreateNewSiblingForSelectedNode();
                    break;

                case Key.Insert:
                    ViewModel.CreateNewChildOnSelectedNode();
                    break;

                case Key.Delete:
                    ViewModel.DeleteSelectedHierarchyBranch();
                    break;

                default:
                    isHandled = false;
                    break;
            }

            keyEventArgs.Handled = isHandled;
        }

        private void HierarchyListOnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            this.dragNode = null;
        }

        /// <summary>
        /// Starts the drag on the first mouse move after an armed press; DoDragDrop returns when
        /// the drag ends, and the node is then cleared so one press starts at most one drag.
        /// </summary>
        private void HierarchyListOnPreviewMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            if (this.dragNode == null)
            {
                return;
            }

            DataObject data = CreateDataObject(this.dragNode);
            DragDrop.DoDragDrop(this.HierarchyList.View, data, DragDropEffects.Copy | DragDropEffects.Move);

            this.dragNode = null;
        }

        private void HierarchyListOnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // A press on empty space yields no node and arms nothing.
            var sourceNode = GetNodeFromPoint(mouseButtonEventArgs.GetPosition(this.HierarchyList.View));

            if (sourceNode == null)
            {
                return;
            }

            var sourceVM = sourceNode.Content as HierarchyVisualizationItemViewModel;

            // Only items with a nonzero TreeId can be dragged; other content or a TreeId of 0
            // leaves dragNode unchanged.
            if ((sourceVM != null) && (sourceVM.TreeId != 0))
            {
                this.dragNode = sourceNode;
            }
        }

        private void HierarchyListOnDragOver(object sender, DragEventArgs dragEventArgs)
        {
            // Every drag over the list reports Move, even though the source also offers Copy.
            dragEventArgs.Effects = DragDropEffects.Move;
            dragEventArgs.Handled = true;
        }

        private void HierarchyListOnDrop(object sender, DragEventArgs dragEventArgs)
        {
            // Reads back the node stored by CreateDataObject; data without that format gives null,
            // which CanDrop rejects.
            var dataObject = (TreeListNode)dragEventArgs.Data.GetData(typeof(TreeListNode));

            var targetNode = GetNodeFromPoint(dragEventArgs.GetPosition(this.HierarchyList.View));

            if (dataObject == targetNode)
            {
                return;
            }

            if (!this.CanDrop(dataObject, targetNode))
            {
                return;
            }

            var dropVM = (HierarchyVisualizationItemViewModel)dataObject.Content;
            var targetVM = (HierarchyVisualizationItemViewModel)targetNode.Content;
            // Old parent values are kept so the move can be undone if validation fails.
            var backUpParentTreeId = dropVM.ParentTreeId;
            dropVM.ParentTreeId = targetVM.TreeId;

            var backUp = dropVM.Entity.Parent;
            int? parentId = dropVM.Entity.ParentId;
            dropVM.Entity.Parent = targetVM.Entity;
            dropVM.Entity.ParentId = targetVM.Entity.Id;
            // Relations are recomputed with the new parent in place, so Validate and
            // HierarchyPassLevel see the tree as it would be after the move.
            ViewModel.UpdateHierarchyRelations();
            if (this.ViewModel.Validate() && this.ViewModel.HierarchyPassLevel(dropVM.Entity))
            {
                // The Parent reference is cleared before saving, leaving ParentId alone to carry
                // the new parent.
                dropVM.Entity.Parent = null;
                dropVM.SaveChanges();
            }
            else
            {
                // On failure the tree id, parent and parent id are all restored, and relations are
                // recomputed so the tree returns to its previous shape.
                this.ViewModel.ShowErrorDialog();
                dropVM.ParentTreeId = backUpParentTreeId;
                dropVM.Entity.Parent = backUp;
                dropVM.Entity.ParentId = parentId;
                ViewModel.UpdateHierarchyRelations();
            }

            targetNode.IsExpanded = targetNode.HasChildren; //This is needed to force the TreeList to update its node expand level
        }

        /// <summary>
        /// Hit-tests the point and maps the element found there to a row handle and then to its
        /// tree node; returns null when nothing is hit.
        /// </summary>
        private TreeListNode GetNodeFromPoint(Point p)
        {
            var dependencyObject = this.HierarchyList.InputHitTest(p) as DependencyObject;

            if (dependencyObject == null)
            {
                return null;
            }

            return this.HierarchyList.View.GetNodeByRowHandle(
                this.HierarchyList.View.GetRowHandleByTreeElement(dependencyObject));
        }

        /// <summary>
        /// Wraps the node in a DataObject keyed by the TreeListNode type, the same key
        /// HierarchyListOnDrop reads back.
        /// </summary>
        private DataObject CreateDataObject(TreeListNode node)
        {
            var dataObject = new DataObject();

            dataObject.SetData(typeof(TreeListNode), node);

            return dataObject;
        }

        /// <summary>
        /// Rejects missing nodes and self-drops, then leaves the rule to
        /// CanAssignHierarchyToNewParent; either view model may be null when a node holds content
        /// of another type.
        /// </summary>
        private bool CanDrop(TreeListNode dropNode, TreeListNode targetNode)
        {
            if ((dropNode == null) || (targetNode == null) || (dropNode == targetNode))
            {
                return false;
            }

            var dropVM = dropNode.Content as HierarchyVisualizationItemViewModel;

            var targetVM = targetNode.Content as HierarchyVisualizationItemViewModel;

            return ViewModel.CanAssignHierarchyToNewParent(dropVM, targetVM);
        }

        /// <summary>
        /// Double-clicking the name of an editable item switches it into name editing, which also
        /// makes HierarchyListOnKeyDown skip its shortcuts.
        /// </summary>
        private void NameOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel.SelectedItem.IsEditable)
            {
                ViewModel.SelectedItem.IsNameEditable = true;
            }
        }

    }
}
