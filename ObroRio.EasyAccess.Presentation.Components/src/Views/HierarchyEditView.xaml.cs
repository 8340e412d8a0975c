/*
 * Code-behind for a hierarchy tree list, where keys and drag-and-drop edit the hierarchy. Return,
 * Insert and Delete call the view model to add a sibling, add a child or delete a branch. Pressing
 * the mouse on an item with a non-zero TreeId remembers its node, and the next mouse move starts a
 * drag that carries that node. A drop asks the view model whether the move is allowed, then
 * reparents the dragged item under the target. A flag set while a cell value is changing turns the
 * key shortcuts off.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Interaction logic for HierarchyEditView
    /// </summary>
    public partial class HierarchyEditView
    {
        private readonly IUiServicesFacade uiServicesFacade;
        /// <summary>
        /// Set on mouse down only for items with a non-zero TreeId; cleared on mouse up and after
        /// each drag, so a drag starts only once per press.
        /// </summary>
        private TreeListNode dragNode;
        /// <summary>
        /// True from CellValueChanging until CellValueChanged; while true, the key handler leaves
        /// keys unhandled.
        /// </summary>
        private bool cellChanging;

        /// <summary>
        /// Throws if DataContext is not a HierarchyEditViewModel.
        /// </summary>
        private HierarchyViewModel ViewModel => ((HierarchyEditViewModel)DataContext).EntityViewModel;

        public HierarchyEditView(IUiServicesFacade uiServicesFacade)
        {
            this.uiServicesFacade = uiServicesFacade;
            InitializeComponent();
            HierarchyList.Drop += HierarchyListOnDrop;
            HierarchyList.DragOver += HierarchyListOnDragOver;
            HierarchyList.MouseDown += HierarchyListOnMouseDown;
            HierarchyList.MouseUp += HierarchyListOnMouseUp;
            HierarchyList.PreviewMouseMove += HierarchyListOnPreviewMouseMove;
            HierarchyList.PreviewKeyDown += HierarchyListOnKeyDown;

            HierarchyList.View.CellValueChanging += ViewOnCellValueChanging;
            HierarchyList.View.CellValueChanged += ViewOnCellValueChanged;
        }

        private void ViewOnCellValueChanged(object sender, TreeListCellValueChangedEventArgs treeListCellValueChangedEventArgs)
        {
            cellChanging = false;
        }

        private void ViewOnCellValueChanging(object sender, TreeListCellValueChangedEventArgs treeListCellValueChangedEventArgs)
        {
            cellChanging = true;
        }

        private void HierarchyListOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (cellChanging)
            {
                return;
            }

            // Starts as true so only the three shortcut keys are marked handled; any other key
            // passes on unchanged.
            var handled = true;

            switch (keyEventArgs.Key)
            {
                case Key.Return:
                    ViewModel.CreateNewSiblingForSelectedNode();
                    break;

                case Key.Insert:
                    ViewModel.CreateNewChildOnSelectedNode();
                    break;

                case Key.Delete:
                    // The returned task is not awaited, so the key is marked handled before the
                    // deletion finishes.
                    ViewModel.DeleteSelectedHierarchyBranchAsync();
                    break;

                default:
                    handled = false;
                    break;
            }

            keyEventArgs.Handled = handled;
        }

        private void HierarchyListOnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            dragNode = null;
        }

        private void HierarchyListOnPreviewMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            if (dragNode == null)
            {
                return;
            }

            var dataObject = CreateDataObject(dragNode);
            // WPF's DoDragDrop blocks until the drag ends; clearing dragNode afterwards stops
            // later moves from starting a second drag.
            DragDrop.DoDragDrop(HierarchyList.View, dataObject, DragDropEffects.Move | DragDropEffects.Copy);
            dragNode = null;
        }

        private void HierarchyListOnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var node = GetNodeFromPoint(mouseButtonEventArgs.GetPosition(HierarchyList.View));

            var content = node?.Content as HierarchyEditItemViewModel;
            if (content != null && content.TreeId != 0)
            {
                dragNode = node;
            }
        }

        private void HierarchyListOnDragOver(object sender, DragEventArgs dragEventArgs)
        {
            // Always shows Move wherever the pointer is; whether the target is valid is checked
            // only on drop.
            dragEventArgs.Effects = DragDropEffects.Move;
            dragEventArgs.Handled = true;
        }

        private void HierarchyListOnDrop(object sender, DragEventArgs dragEventArgs)
        {
            // GetData yields null if the dragged data holds no TreeListNode, and CanDrop then
            // rejects the drop.
            var dropNode = (TreeListNode)dragEventArgs.Data.GetData(typeof(TreeListNode));
            var targetNode = GetNodeFromPoint(dragEventArgs.GetPosition(HierarchyList.View));

            // Dropping a node on itself is ignored without a message; CanDrop would reject it too,
            // but with one.
            if (dropNode == targetNode)
            {
                return;
            }

            if (!CanDrop(dropNode, targetNode))
            {
                uiServicesFacade.MessageBoxService.ShowMessage(ErrorMessages.HierarchyEditNodeDropNotPossible);
                return;
            }

            ((HierarchyEditItemViewModel)dropNode.Content).ParentTreeId = ((HierarchyEditItemViewModel)targetNode.Content).TreeId;
            // The line above reparents by setting ParentTreeId, e.g. dragging TreeId 7 onto TreeId
            // 3 gives ParentTreeId 3. This line expands the target if it has children.
            targetNode.IsExpanded = targetNode.HasChildren;
        }

        private TreeListNode GetNodeFromPoint(Point p)
        {
            // Null when nothing hit-testable is under the point.
            var dependencyObject = HierarchyList.InputHitTest(p) as DependencyObject;
            if (dependencyObject == null)
            {
                return null;
            }

            var rowHandle = HierarchyList.View.GetRowHandleByTreeElement(dependencyObject);

            return HierarchyList.View.GetNodeByRowHandle(rowHandle);
        }

        private DataObject CreateDataObject(TreeListNode node)
        {
            var data = new DataObject();
            // Stored under the TreeListNode type, the same format the drop handler reads.
            data.SetData(typeof(TreeListNode), node);
            return data;
        }

        private bool CanDrop(TreeListNode dropNode, TreeListNode targerNode)
        {
            // Either node can be null, from a drop outside any row or from data without a node.
            if (dropNode == null || targerNode == null || dropNode == targerNode)
            {
                return false;
            }

            var dropViewModel = dropNode.Content as HierarchyEditItemViewModel;
            var targetViewModel = targerNode.Content as HierarchyEditItemViewModel;

            // The as-casts may pass null view models to the check.
            return ViewModel.CanAssignHierarchyToNewParent(dropViewModel, targetViewModel);
        }
    }
}
