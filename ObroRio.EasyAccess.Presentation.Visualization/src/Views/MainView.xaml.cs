using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Visualization.ViewModels;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Visualization.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml.
    /// </summary>
    public partial class MainView : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Set only once the mouse moves while the button is held, so a plain click on the grid
        /// never runs a rubber-band selection on release.
        /// </summary>
        private bool isDrawSelectionHappening;
        /// <summary>
        /// Set on any mouse down over the grid, and cleared by the mouse up that follows it.
        /// </summary>
        private bool isMouseDownOnFloorPlanGrid;
        /// <summary>
        /// Point relative to FloorPlanGrid, the same space as icon X and Y, so the selection
        /// rectangle and the icon bounds can be compared directly.
        /// </summary>
        private Point mouseDownPosition;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainView"/> class.
        /// </summary>
        public MainView()
        {
            this.InitializeComponent();
        }

        #endregion Public Constructors

        #region Private Methods

        private bool CheckIfCTRLIsPressed()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// Returns false for anything that is not a DragDropPackage wrapping an
        /// EntryPointMapPositionItem, so such items are never selected by dragging.
        /// </summary>
        private bool DetermineIfItemIsInsideMousePoints(Rect selectionRect, object subject)
        {
            DragDropPackage dragdropPackage = subject as DragDropPackage;

            if (dragdropPackage == null)
            {
                return false;
            }

            EntryPointMapPositionItem position = dragdropPackage.Item as EntryPointMapPositionItem;

            if (position == null)
            {
                return false;
            }

            // All coordinates are in reference to the upper left hand corner of the
            // icon.
            Rect r = new Rect(position.X, position.Y, ViewPropertyValues.EntryPointIconWidth,
                ViewPropertyValues.EntryPointIconHeight);

            // Any overlap is enough, so an icon that is only partly inside the rectangle is still
            // selected.
            return r.IntersectsWith(selectionRect);
        }

        /// <summary>
        /// Invoked for the MouseDown event. Sets the initial mouse down positions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FloorPlanGridMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.isMouseDownOnFloorPlanGrid = true;
            this.mouseDownPosition = e.GetPosition(this.FloorPlanGrid);
            // Capture keeps MouseMove and MouseUp coming to the grid even when the pointer leaves
            // it during a drag.
            this.FloorPlanGrid.CaptureMouse();

            Canvas.SetLeft(this.selectionBox, this.mouseDownPosition.X);
            Canvas.SetTop(this.selectionBox, this.mouseDownPosition.Y);

            // Starts at zero size so a box left over from an earlier drag does not flash before
            // the first move.
            this.selectionBox.Width = 0;
            this.selectionBox.Height = 0;

            this.selectionBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Invoked for the MouseMove event. Shows the selection rectangle.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FloorPlanGridMouseMove(object sender, MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(this.FloorPlanGrid);

            MainViewModel viewModel = this.DataContext as MainViewModel;

            if (viewModel != null)
            {
                // Keep track of the scroll viewer mouse position so we know when to
                // move a dragndrop icon.
                viewModel.MapScrollViewerMousePosition = e.GetPosition(this.MapScrollViewer);
            }

            Common.ViewModels.IMouseCoordinatesObserver observer = this.DataContext as Common.ViewModels.IMouseCoordinatesObserver;

            if (observer != null)
            {
                observer.SetMouseX(currentPoint.X);
                observer.SetMouseY(currentPoint.Y);
            }

            // The box is normalised so Width and Height stay non-negative whatever way the user
            // drags. For example, a press at (100, 50) and a move to (40, 80) gives Left 40, Top
            // 50, Width 60, Height 30.
            if (this.isMouseDownOnFloorPlanGrid)
            {
                this.isDrawSelectionHappening = true;

                if (this.mouseDownPosition.X < currentPoint.X)
                {
                    Canvas.SetLeft(this.selectionBox, this.mouseDownPosition.X);
                    this.selectionBox.Width = currentPoint.X - this.mouseDownPosition.X;
                }
                else
                {
                    Canvas.SetLeft(this.selectionBox, currentPoint.X);
                    this.selectionBox.Width = this.mouseDownPosition.X - currentPoint.X;
                }

                if (this.mouseDownPosition.Y < currentPoint.Y)
                {
                    Canvas.SetTop(this.selectionBox, this.mouseDownPosition.Y);
                    this.selectionBox.Height = currentPoint.Y - this.mouseDownPosition.Y;
                }
                else
                {
                    Canvas.SetTop(this.selectionBox, currentPoint.Y);
                    this.selectionBox.Height = this.mouseDownPosition.Y - currentPoint.Y;
                }
            }
        }

        /// <summary>
        /// Invoked for the MouseUp event. Perform selection on the icons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FloorPlanGridMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Every release ends the press, a plain click as well as a drag, so capture and the
            // mouse-down flag do not outlive it.
            this.isMouseDownOnFloorPlanGrid = false;

            this.FloorPlanGrid.ReleaseMouseCapture();

            this.selectionBox.Visibility = Visibility.Collapsed;

            // Ignore this call if the user simply clicked and released. Only process
            // this call when actually dragging the rectangle around.
            if (this.isDrawSelectionHappening)
            {
                this.isDrawSelectionHappening = false;

                Point mouseUpPosition = e.GetPosition(this.FloorPlanGrid);
                HandleRubberBandSelection(mouseUpPosition);

                // Focus returns to the list box so that keyboard selection works on the new set of
                // selected items.
                this.EntryPointListBox.Focus();
            }
        }

        private void HandleRubberBandSelection(Point mouseUpPosition)
        {
            MainViewModel viewmodel = this.DataContext as MainViewModel;

            // When the DataContext is not a MainViewModel, the edit-mode check is skipped and the
            // selection still runs.
            if (viewmodel != null)
            {
                if (viewmodel.IsInEditMode == false)
                {
                    return;
                }
            }

            // Clear any selected items if the CTRL key hasn't been pressed.
            if (this.CheckIfCTRLIsPressed() == false)
            {
                // Clearing happens before the null ItemsSource check, so a drag without Ctrl still
                // empties the selection even when there are no items.
                this.EntryPointListBox.SelectedItems.Clear();
            }

            // This collection will have all the entry points in the view.
            IEnumerable entryPointList = this.EntryPointListBox.ItemsSource as IEnumerable;

            if (entryPointList == null)
            {
                return;
            }

            // The rectangle is rebuilt from the release point, not from the drawn box, so it also
            // covers any movement after the last MouseMove.
            double minX = mouseDownPosition.X < mouseUpPosition.X ? mouseDownPosition.X : mouseUpPosition.X;
            double minY = mouseDownPosition.Y < mouseUpPosition.Y ? mouseDownPosition.Y : mouseUpPosition.Y;

            double width = Math.Abs(mouseUpPosition.X - mouseDownPosition.X);
            double height = Math.Abs(mouseUpPosition.Y - mouseDownPosition.Y);

            Rect selectionRect = new Rect(minX, minY, width, height);

            foreach (object item in entryPointList)
            {
                if (DetermineIfItemIsInsideMousePoints(selectionRect, item) == false)
                {
                    continue;
                }

                // Skipping items already selected keeps a Ctrl-drag from adding the same item
                // twice.
                if (this.EntryPointListBox.SelectedItems.Contains(item))
                {
                    continue;
                }

                this.EntryPointListBox.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Invoked on the MouseLeftButtonDown of the icon grid. Selects the corresponding
        /// list box item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IconGridMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;

            if (grid == null)
            {
                return;
            }

            DragDropPackage package = grid.DataContext as DragDropPackage;

            if (package == null)
            {
                return;
            }

            // A Ctrl-click toggles only the clicked item and leaves the rest of the selection as
            // it is.
            if (CheckIfCTRLIsPressed())
            {
                if (this.EntryPointListBox.SelectedItems.Contains(package))
                {
                    // This item is already selected, so remove it.
                    this.EntryPointListBox.SelectedItems.Remove(package);
                }
                else
                {
                    // This item is not currently selected, so select it.
                    this.EntryPointListBox.SelectedItems.Add(package);
                }
            }
            else
            {
                // It's not ctrl, but we have to handle the case when the user clicks a
                // point within multiple selected items. We don't want to clear all the
                // selected points, but just set the selected item to the this single
                // point he clicked. This issue is harder than it seems. Here's some
                // relevant links:
                //
                // http://stackoverflow.com/questions/3151229/listboxes-selecteditems-lost-when-dragging-inside-border-of-the-selecteditem
                // http://stackoverflow.com/questions/572481/on-multi-select-wpf-listbox-cant-deselect-all-items-by-clicking-in-the-gap-bet
                if (this.EntryPointListBox.SelectedItems.Contains(package) == false)
                {
                    // A plain click on an item that is already selected leaves the multi-selection
                    // in place, so the selected group can still be dragged together.
                    this.EntryPointListBox.SelectedItems.Clear();
                    this.EntryPointListBox.SelectedItem = package;
                }
            }
        }

        private void EntryPointListBoxSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The border is used as the edit-mode signal. When it is hidden, the selection is
            // reduced to the single current SelectedItem.
            if (this.EditIndicatorBorder.IsVisible == false)
            {
                object selection = this.EntryPointListBox.SelectedItem;

                this.EntryPointListBox.SelectedItems.Clear();
                // Setting SelectedItem to null before restoring it makes the list box raise a
                // change for the same item again.
                this.EntryPointListBox.SelectedItem = null;

                this.EntryPointListBox.SelectedItem = selection;
            }
        }

        /// <summary>
        /// Extent is the full scrollable map size and Actual is the visible viewport size.
        /// Observers get the extent and the view model gets the viewport.
        /// </summary>
        private void SetDimensions()
        {
            IViewerSizeObserver observer = this.DataContext as IViewerSizeObserver;

            if (observer != null)
            {
                observer.SetHeight(this.MapScrollViewer.ExtentHeight);
                observer.SetWidth(this.MapScrollViewer.ExtentWidth);
            }

            MainViewModel viewmodel = this.DataContext as MainViewModel;

            if (viewmodel != null)
            {
                viewmodel.MapScrollViewerHeight = this.MapScrollViewer.ActualHeight;
                viewmodel.MapScrollViewerWidth = this.MapScrollViewer.ActualWidth;
            }
        }

        /// <summary>
        /// Runs on every scroll, extent or viewport change, so the reported sizes also follow
        /// window resizing.
        /// </summary>
        private void MapScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            SetDimensions();
        }

        #endregion Private Methods
    }
}
