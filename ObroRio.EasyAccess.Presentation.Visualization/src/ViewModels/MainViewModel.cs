/*
 * Drives a floor-plan map on which entry points are placed, moved with the mouse or arrow keys,
 * and removed while edit mode is on. Messenger messages trigger loading: the floor plan view model
 * loads first, then its map positions are wrapped in drag-drop packages, then thumbnails load, and
 * only then is the busy flag cleared. The view pushes mouse coordinates and viewer size through
 * the observer setters, and these values feed the bounds and overlap checks used on drop, drag end
 * and key moves. Coordinates edited on the packages' items are copied back to the floor plan's
 * positions, matched by EntryPointId, when edit mode is switched off. Drops and deletions are
 * announced back through the messenger.
 */
namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls.Primitives;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using DevExpress.Xpf.Grid.DragDrop;
    using ObroRio.EasyAccess.Presentation.Common.Visualization;
    using Utility.Logging;

public class MainViewModel : ViewModelBase, IMouseCoordinatesObserver, IViewerSizeObserver
    {
        #region fields

        /// <summary>
        /// Packages the view reports as selected. The drag, key and delete handlers act on this
        /// list, while SelectedEntryPointDDP only serves as a null gate for some of them.
        /// </summary>
        private readonly List<DragDropPackage> selectedEntryPointMapPositionDDPList = new List<DragDropPackage>();
        private readonly SafeRelayCommand<KeyEventArgs> entryPointListBoxPreviewKeyDownCommand;
        private readonly SafeRelayCommand<DragDeltaEventArgs> dragDeltaCommand;        
        private readonly SafeRelayCommand<DragCompletedEventArgs> thumbDragCompletedCommand;
        private readonly SafeRelayCommand<ListBoxDropEventArgs> entryPointListBoxDDManagerDropCommand;
        private readonly SafeRelayCommand editOnCommand;
        private readonly SafeRelayCommand editOffCommand;
        private readonly IFloorPlanController floorPlanController;
        private readonly ILogger logger;
        
        
        
        /// <summary>
        /// Last pointer coordinates pushed by the view. A drop creates the new entry point at
        /// exactly these values and checks them for overlap and bounds.
        /// </summary>
        private double mouseX;
        private double mouseY;
        private bool isInEditMode;
        
        /// <summary>
        /// Viewer size pushed by the view. It sets the right and bottom limits used by every bounds
        /// check.
        /// </summary>
        private double viewerWidth;
        private double viewerHeight;
        private double mapScrollViewerHeight;
        private double mapScrollViewerWidth;
        private Point mapScrollViewerMousePosition;
        private ObservableCollection<DragDropPackage> entryPointMapPositionDDPList;
        /// <summary>
        /// Starts true, so the view shows busy until the first load chain finishes and clears it.
        /// </summary>
        private bool isLocalBusy = true;
        private DragDropPackage selectedEntryPointDDP;
        /// <summary>
        /// Entry points removed during the current edit session, kept once per EntryPointId. It is
        /// replaced by an empty list whenever edit mode is switched off.
        /// </summary>
        private List<EntryPointMapPositionItem> deletedEntryPointList = new List<EntryPointMapPositionItem>();

        #endregion

        #region Construction

        /// <summary>
        /// Only uiServices is null-checked, and it is not used beyond that check; the other
        /// dependencies are stored as given. Each handler is wrapped in a SafeRelayCommand together
        /// with the logger.
        /// </summary>
        public MainViewModel(IUiServicesFacade uiServices, IFloorPlanController floorPlanController, ThumbnailListViewModel thumbnailListViewModel, ILogger logger)
        {
            if (uiServices == null) throw new ArgumentNullException("uiServices");
            
            this.floorPlanController = floorPlanController;
            this.ThumbnailListViewModel = thumbnailListViewModel;
            this.logger = logger;
            
            MessengerInstance.Register<EntryPointVisualizationItemSelectionChangedMessage>(this, this.OnEntryPointVisualizationItemSelectionChanged);
            MessengerInstance.Register<EntryPointVisualizationItemsHighlightedMessage>(this, this.OnEntryPointVisualizationItemsHighlighted);
            MessengerInstance.Register<VisualizationHierarchySelectedMessage>(this, this.HierarchySelected);                    
            MessengerInstance.Register<FloorPlanChangeStartedMessage>(this, this.OnFloorPlanChangeStarted);
            MessengerInstance.Register<FloorPlanChangeCanceledMessage>(this, this.OnFloorPlanChangeCanceled);
            MessengerInstance.Register<FloorPlanChangedMessage>(this, this.OnFloorPlanChanged);

            this.entryPointListBoxPreviewKeyDownCommand = new SafeRelayCommand<KeyEventArgs>(this.OnEntryPointListBoxPreviewKeyDown, this.logger);
            this.dragDeltaCommand = new SafeRelayCommand<DragDeltaEventArgs>(this.OnDragDelta, this.logger);
            this.thumbDragCompletedCommand = new SafeRelayCommand<DragCompletedEventArgs>(this.OnThumbDragCompleted, this.logger);
            this.entryPointListBoxDDManagerDropCommand = new SafeRelayCommand<ListBoxDropEventArgs>(this.OnEntryPointListBoxDDManagerDrop, this.logger);
            this.editOnCommand = new SafeRelayCommand(this.OnEditOn, this.logger);
            this.editOffCommand = new SafeRelayCommand(this.OnEditOff, this.logger);
        }
        #endregion

        #region ViewModel - Properties

        #region ICommands

        public ICommand EditOnCommand
        {
            get { return this.editOnCommand; }
        }

        public ICommand EditOffCommand
        {
            get { return this.editOffCommand; }
        }

        #endregion

        public bool IsInEditMode
        {
            get { return this.isInEditMode; }
            private set
            {
                this.isInEditMode = value;
                this.RaisePropertyChanged(() => this.IsInEditMode);
            }
        }

        public bool IsEnabled
        {
            // True only once a floor plan with an image is loaded. A null FloorPlanViewModel
            // yields false through the null-conditional rather than throwing.
            get { return this.FloorPlanViewModel?.Image != null; }
        }

        public DragDropPackage SelectedEntryPointDDP
        {
            get { return this.selectedEntryPointDDP; }
            set
            {
                this.selectedEntryPointDDP = value;
                this.RaisePropertyChanged(() => this.SelectedEntryPointDDP);
            }
        }

        /// <summary>
        /// Write-only, fed by the view's selection. Elements that are not DragDropPackage become
        /// null entries, which the drag-end handler skips.
        /// </summary>
        public IList<object> SelectedEntryPointMapPositionDDPList
        {
            set
            {
                // A null or empty selection is ignored, so the previous selection stays in the
                // list rather than being cleared.
                if (value != null && value.Count > 0)
                {
                    this.selectedEntryPointMapPositionDDPList.Clear();
                    this.selectedEntryPointMapPositionDDPList.AddRange(value.Select(obj => obj as DragDropPackage));
                }
            }
        }

        public SafeRelayCommand<KeyEventArgs> EntryPointListBoxPreviewKeyDownCommand
        {
            get { return this.entryPointListBoxPreviewKeyDownCommand; }
        }

        public SafeRelayCommand<DragDeltaEventArgs> DragDeltaCommand
        {
            get { return this.dragDeltaCommand; }
        }

        public SafeRelayCommand<DragCompletedEventArgs> ThumbDragCompletedCommand
        {
            get { return this.thumbDragCompletedCommand; }
        }

        public SafeRelayCommand<ListBoxDropEventArgs> EntryPointListBoxDDManagerDropCommand
        {
            get { return this.entryPointListBoxDDManagerDropCommand; }
        }

        public ObservableCollection<DragDropPackage> EntryPointMapPositionDDPList
        {
            get { return this.entryPointMapPositionDDPList; }
            private set
            {
                this.entryPointMapPositionDDPList = value;
                this.RaisePropertyChanged(() => this.EntryPointMapPositionDDPList);
            }
        }

        public string CurrentFloorPlanName
        {
            get
            {
                if (this.FloorPlanViewModel == null) return string.Empty;

                return this.FloorPlanViewModel.Name;
            }
        }

        public FloorPlanViewModel FloorPlanViewModel
        {
            // Read through to the controller on every access. Raising a change for this property
            // makes bindings fetch whatever instance the controller currently holds.
            get { return this.floorPlanController.FloorplanViewModel; }
        }

        public ThumbnailListViewModel ThumbnailListViewModel { get; private set; }

        public bool IsLocalBusy
        {
            get { return this.isLocalBusy; }
            private set
            {
                // The change notification is raised only on a real change, so repeated sets to the
                // same value stay silent.
                if (this.isLocalBusy != value)
                {
                    this.isLocalBusy = value;
                    this.RaisePropertyChanged(() => this.IsLocalBusy);
                }
            }
        }

        public double MapScrollViewerHeight
        {
            get { return this.mapScrollViewerHeight; }
            set
            {
                this.mapScrollViewerHeight = value;
                this.RaisePropertyChanged(()=> this.MapScrollViewerHeight);
            }
        }

        public double MapScrollViewerWidth
        {
            get { return this.mapScrollViewerWidth; }
            set
            {                
                this.mapScrollViewerWidth = value;
                this.RaisePropertyChanged(() => this.MapScrollViewerWidth);
                
            }
        }

        public Point MapScrollViewerMousePosition
        {
            get { return this.mapScrollViewerMousePosition; }
            set
            {
                this.mapScrollViewerMousePosition = value;
                this.RaisePropertyChanged(() => this.MapScrollViewerMousePosition);
            }
        }

        #endregion

        #region Methods

        public override void Cleanup()
        {
            // The controller is cleaned up before the base class, which handles the messenger
            // registrations.
            this.floorPlanController.Cleanup();
            
            base.Cleanup();
        }

        /// <summary>
        /// These observer setters only store values and raise no notifications. They are read later
        /// by the drop handler and the bounds getters.
        /// </summary>
        public void SetMouseX(double xCoordinate)
        {
            this.mouseX = xCoordinate;
        }

        public void SetMouseY(double yCoordinate)
        {
            this.mouseY = yCoordinate;
        }

        public void SetHeight(double height)
        {
            this.viewerHeight = height;
        }

        public void SetWidth(double width)
        {
            this.viewerWidth = width;
        }

        private void OnEditOn()
        {
            // Edit mode turns on only if the controller accepts. After that, the hierarchy
            // selection is disabled by message and bindings re-read the floor plan.
            if (this.floorPlanController.EditModeOn())
            {
                MessengerInstance.Send<DisableVisualizationHierarchyMessage>(new DisableVisualizationHierarchyMessage(VisualizationMode.EditMode));
                this.IsInEditMode = true;
        
                this.RaisePropertyChanged(() => this.FloorPlanViewModel);
            }
        }

        private void OnEditOff()
        {
            // Positions are copied back before the controller is asked to leave edit mode, so it
            // sees the moved coordinates.
            SynchronizeEntryPointMapPositions();

            if (this.floorPlanController.EditModeOff())
            {
                this.IsInEditMode = false;
                // An empty property name refreshes every binding on this view model.
                this.RaisePropertyChanged(string.Empty);
            }
            else 
            {
                // When the controller refuses to leave edit mode, IsInEditMode is left unchanged.
                // The current hierarchy is then reselected, and this instance's own
                // HierarchySelected reloads the floor plan and rebuilds the packages from it.
                this.MessengerInstance.Send<VisualizationHierarchySelectedMessage>(new VisualizationHierarchySelectedMessage(this.FloorPlanViewModel.Entity.HierarchyId));
            }
            // In both branches the session's deletion list is reset and the selection is cleared.
            this.deletedEntryPointList = new List<EntryPointMapPositionItem>();
            this.SelectedEntryPointDDP = null;
        }

        private void SynchronizeEntryPointMapPositions()
        {
            // Each package item is matched to a floor-plan position by EntryPointId, and only X
            // and Y are copied. Items without a match are skipped.
            foreach (var currentEpmpItem in this.entryPointMapPositionDDPList.Select(epddp => epddp.Item as EntryPointMapPositionItem))
            {
                var entryPointMapPosition = this.FloorPlanViewModel.EntryPointMapPositions
                    .FirstOrDefault(sepmp => sepmp.EntryPointId == currentEpmpItem.EntryPointId);

                if (entryPointMapPosition != null)
                {
                    entryPointMapPosition.X = currentEpmpItem.X;
                    entryPointMapPosition.Y = currentEpmpItem.Y;
                }
                
            }
        }

      private void OnFloorPlanChangeStarted(FloorPlanChangeStartedMessage message)
        {
            this.IsLocalBusy = true;
        }

        private void OnFloorPlanChangeCanceled(FloorPlanChangeCanceledMessage message)
        {
            this.IsLocalBusy = false;
        }

        private void OnFloorPlanChanged(FloorPlanChangedMessage message)
        {
            // The busy flag is cleared here, right after the thumbnail load starts.
            // RefreshThumbnails clears it again and refreshes all bindings once the thumbnails
            // finish.
            this.FloorPlanViewModel.LoadAsync(message.HierarchyId, () =>
            {
                this.SetDropDownPackages();
                this.RefreshThumbnails(this.FloorPlanViewModel.Entity.HierarchyId);
                this.IsLocalBusy = false;
                this.RaisePropertyChanged(string.Empty);
            });
        }
       
        private void HierarchySelected(VisualizationHierarchySelectedMessage message)
        {
            // Bindings are refreshed at once, before the asynchronous load completes. They are
            // refreshed again when the thumbnail callback runs.
            this.LoadAsync(message.HierarchyId);
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// The load chain runs in this order: busy is set, the floor plan loads, the optional
        /// callback runs, packages are rebuilt from the loaded positions, and the thumbnail load
        /// starts. Only the thumbnail callback clears busy, so the flag stays set across both
        /// loads.
        /// </summary>
        private void LoadAsync(int hierarchyId, Action callbackAction)
        {
            this.IsLocalBusy = true;

            this.FloorPlanViewModel.LoadAsync(hierarchyId, () =>
            {
                if (callbackAction != null)
                {
                    callbackAction();
                }
                
                this.SetDropDownPackages();
                this.RefreshThumbnails(hierarchyId);
            });
        }

        private void RefreshThumbnails(int hierarchyId)
        {
            this.ThumbnailListViewModel.LoadAsync(hierarchyId, () =>
            {
                this.IsLocalBusy = false;
                this.RaisePropertyChanged(string.Empty);
            });
        }

        private void LoadAsync(int hierarchyId)
        {
            this.LoadAsync(hierarchyId, null);
        }
        
        private void SetDropDownPackages()
        {
            // A fresh collection replaces the old one, with one package per floor-plan position in
            // source order. Notification is raised both when the empty collection is assigned and
            // again after it is filled.
            this.EntryPointMapPositionDDPList = new ObservableCollection<DragDropPackage>();

            foreach (var t in this.FloorPlanViewModel.EntryPointMapPositions)
            {
                this.entryPointMapPositionDDPList.Add(new DragDropPackage(t));
            }
            this.RaisePropertyChanged(() => this.EntryPointMapPositionDDPList);
        }

        private bool CheckIfEntryPointOverlapping(double dropPointX, double dropPointY, int entryPointId)
        {
            // The candidate rectangle has the icon's size and its top-left corner at the given
            // point. For example, an icon w wide at X=100 spans 100 to 100+w and is tested against
            // each other entry point's OccupiedRect.
            var dropPointPosition = new Rect(dropPointX, dropPointY, ViewPropertyValues.EntryPointIconWidth, ViewPropertyValues.EntryPointIconHeight);
            var returnValue = false;

            foreach (var current in this.EntryPointMapPositionDDPList.Select(ddp => ddp.Item as EntryPointMapPositionItem))
            {
                // The moving entry point is skipped by id, so it never collides with its own
                // current place.
                if (current.EntryPointId != entryPointId)
                {      
                    if (current.OccupiedRect.IntersectsWith(dropPointPosition))
                    {
                        returnValue = true;
                        break;
                    }
                }
            }
            return returnValue;
        }

        private void OnDragDelta(DragDeltaEventArgs obj)
        {
            // Each drag delta is added to every selected item without any bounds or overlap check.
            // The checks happen only when the drag completes.
            if (!this.IsInEditMode) return;
            foreach (var current in this.selectedEntryPointMapPositionDDPList)
            {
                var item = current.Item as EntryPointMapPositionItem;
                if (item == null) continue;
                item.X += obj.HorizontalChange;
                item.Y += obj.VerticalChange;
            }
        }

        private void OnThumbDragCompleted(DragCompletedEventArgs obj)
        {
            // Returns early when there is no selection or edit mode is off, so the check runs only
            // while editing.
            if (this.selectedEntryPointDDP == null || !this.IsInEditMode) return;
            // The loop runs over a snapshot of the selection. A selected item that ends outside
            // the bounds is deleted rather than snapped back. Overlap with other entry points is
            // not tested here.
            foreach (var cur in this.selectedEntryPointMapPositionDDPList.ToList())
            {
                if (cur == null) continue;
                
                var epmp = cur.Item as EntryPointMapPositionItem;
                if (epmp == null) continue;

                if (!this.PositionValidation(epmp.X, epmp.Y, this.GetMinPositionLeft(), this.GetMaxPositionRight(), this.GetMinPositionTop(), this.GetMaxPositionBottom()))
                {
                    this.DeleteEntryPoint(cur);
                }
            }
        }

        /// <summary>
        /// Removes one package. Its item is recorded once per EntryPointId in the session list,
        /// removed from the package list and the floor plan's positions, and added to the floor
        /// plan's deleted positions. A message then carries the single id and the floor plan Id.
        /// </summary>
        private void DeleteEntryPoint(DragDropPackage dragDropPackage)
        {
            var epmpIdList = new List<EntryPointMapPositionItem>();

            var epmp = dragDropPackage.Item as EntryPointMapPositionItem;
            if (epmp != null)
            {
                if (this.deletedEntryPointList.All(d => d.EntryPointId != epmp.EntryPointId))
                {
                    this.deletedEntryPointList.Add(epmp);
                }
            }
            epmpIdList.Add(epmp);
            this.entryPointMapPositionDDPList.Remove(dragDropPackage);
            this.FloorPlanViewModel.EntryPointMapPositions.Remove(epmp);
            this.FloorPlanViewModel.DeletedEntryPointMapPositions.Add(epmp);

            this.MessengerInstance.Send<EntryPointsDeletedFromFloorPlanMessage>(new EntryPointsDeletedFromFloorPlanMessage(epmpIdList.Select(mp => mp.EntryPointId).ToList(), this.FloorPlanViewModel.Id));
        }

        // Checking that the center point of EntryPointIcon is inside of visible rectangle.
        private double GetMaxPositionRight()
        {
            // Example: with viewerWidth 800 and an icon 32 wide, the maximum is 784 and the left
            // minimum is -16. X may therefore range from -16 to 784, which keeps the icon's
            // centre, X+16, between 0 and 800.
            return this.viewerWidth - ViewPropertyValues.EntryPointIconWidth / 2;
        }

        private double GetMinPositionLeft()
        {
            return ( ViewPropertyValues.EntryPointIconWidth / 2 ) * -1;
        }

        private double GetMinPositionTop()
        {
            // These limits apply the same half-icon rule vertically, using the icon height and
            // viewerHeight.
            return ( ViewPropertyValues.EntryPointIconHeight / 2 ) * -1;
        }

        private double GetMaxPositionBottom()
        {
            return this.viewerHeight - ViewPropertyValues.EntryPointIconHeight / 2;
        }

        private bool PositionValidation(double currentMapPositionX,
            double currentMapPositionY,
            double minPositionLeft,
            double maxPositionRight,
            double minPositionTop,
            double maxPositionBottom)
        {
            // The check fails if the pointer's position in the scroll viewer lies beyond its
            // height or width, whatever the item coordinates are. Only the far edges are tested
            // for the pointer. Item limits are inclusive, so a coordinate equal to a limit passes.
            return !(this.MapScrollViewerMousePosition.Y > this.MapScrollViewerHeight)
                   && !(this.MapScrollViewerMousePosition.X > this.MapScrollViewerWidth)
                   && !(currentMapPositionX < minPositionLeft)
                   && !(currentMapPositionX > maxPositionRight)
                   && !(currentMapPositionY < minPositionTop)
                   && !(currentMapPositionY > maxPositionBottom);
        }

        private void OnEntryPointListBoxPreviewKeyDown(KeyEventArgs e)
        {
            // Key handling runs only in edit mode with a selected package. Any other state leaves
            // the event untouched for the list box.
            if (!this.isInEditMode || this.selectedEntryPointDDP == null) return;
            
            // Only the default branch sets this to false. The key is the same for every item, so
            // the value ends the same for all of them, and an empty selection leaves the key
            // marked handled.
            var handled = true;
            foreach (var current in this.selectedEntryPointMapPositionDDPList)
            {
                var item = current.Item as EntryPointMapPositionItem;
                if (item == null) return;
                    var currentItemPosX = item.X;
                    var currentItemPosY = item.Y;
               
                switch (e.Key)
                {
                    case Key.Up:
                        // Each arrow key first computes a one-unit candidate. The move is
                        // committed only if it neither overlaps another entry point nor leaves the
                        // bounds, and a rejected move affects only that item while the others
                        // still move.
                        currentItemPosY = item.Y - 1;
                        if (((this.CheckIfEntryPointOverlapping(currentItemPosX, currentItemPosY,
                                item.EntryPointId))) ||
                            !(this.PositionValidation(currentItemPosX, currentItemPosY,
                                this.GetMinPositionLeft(),
                                this.GetMaxPositionRight(),
                                this.GetMinPositionTop(),
                                this.GetMaxPositionBottom())))
                            break;
                        item.Y = currentItemPosY;
                        break;

                    case Key.Right:
                        currentItemPosX = item.X + 1;
                        if (CheckIfEntryPointOverlapping(currentItemPosX, currentItemPosY,
                                item.EntryPointId) ||
                            !PositionValidation(currentItemPosX, currentItemPosY,
                                this.GetMinPositionLeft(),
                                this.GetMaxPositionRight(),
                                this.GetMinPositionTop(),
                                this.GetMaxPositionBottom()))
                            break;
                        item.X = currentItemPosX;
                        break;

                    case Key.Left:
                        currentItemPosX = item.X - 1;
                        if (CheckIfEntryPointOverlapping(currentItemPosX, currentItemPosY,
                                item.EntryPointId) ||
                            !this.PositionValidation(currentItemPosX, currentItemPosY,
                                this.GetMinPositionLeft(),
                                this.GetMaxPositionRight(),
                                this.GetMinPositionTop(),
                                this.GetMaxPositionBottom()))
                            break;
                        item.X = currentItemPosX;
                        break;

                    case Key.Down:
                        currentItemPosY = item.Y + 1;
                        if (CheckIfEntryPointOverlapping(currentItemPosX, currentItemPosY,
                                item.EntryPointId)
                            || !this.PositionValidation(currentItemPosX, currentItemPosY,
                                this.GetMinPositionLeft(),
                                this.GetMaxPositionRight(),
                                this.GetMinPositionTop(),
                                this.GetMaxPositionBottom()))
                            break;
                        item.Y = currentItemPosY;
                        break;

                    // Deletes the whole selection once and returns, so later iterations
                    // do not reach the same selection again.
                    case Key.Delete:
                        this.DeleteEntryPoints();
                        e.Handled = true;
                        return;

                    default:
                        handled = false;
                        break;
                }
            }

            e.Handled = handled;
        }

        /// <summary>
        /// Only the first dragged row is examined, and it must wrap an EntryPointVisualizationItem
        /// from the entry point list.
        /// </summary>
        private void OnEntryPointListBoxDDManagerDrop(ListBoxDropEventArgs e)
        {
            var ddp = e.DraggedRows[0] as DragDropPackage;
            if (ddp == null) return;
            
            var item = ddp.Item as EntryPointVisualizationItem;
            if (item == null) return;

            // The dragged rows are cleared before any check, so a rejected drop, including one
            // made outside edit mode, carries no row.
            e.DraggedRows.Clear();

            if (!this.isInEditMode || this.CheckIfEntryPointOverlapping(this.mouseX, this.mouseY, item.Id) || !this.PositionValidation(this.mouseX, this.mouseY, this.GetMinPositionLeft(), this.GetMaxPositionRight(), this.GetMinPositionTop(), this.GetMaxPositionBottom()))
            {
                e.Handled = true;
                return;
            }

            // The new map position is placed at the last reported mouse coordinates. That is the
            // same point that passed the overlap and bounds checks above.
            var newDdp = new DragDropPackage(this.FloorPlanViewModel.CreateEntryPointMapPosition(item, this.mouseX, this.mouseY));
         
            e.DraggedRows.Add(newDdp);
            // The dropped entry point becomes the selection, which opens the gate used by the key
            // and drag-end handlers.
            this.SelectedEntryPointDDP = newDdp;

            // The drop is announced with the entry point's Id and the floor plan's Id.
            this.MessengerInstance.Send<EntryPointDroppedToFloorPlanMessage>(new EntryPointDroppedToFloorPlanMessage(item.Id, this.FloorPlanViewModel.Id));
        }

        /// <summary>
        /// Performs the same removal steps as DeleteEntryPoint for every selected package,
        /// iterating over a copy of the selection. One message then carries all the removed ids.
        /// </summary>
        private void DeleteEntryPoints()
        {
            var epmpIdList = new List<EntryPointMapPositionItem>();
            foreach (var item in new List<DragDropPackage>(this.selectedEntryPointMapPositionDDPList))
            {
                var epmp = item.Item as EntryPointMapPositionItem;
                if (epmp != null)
                {
                    if (this.deletedEntryPointList.All(d => d.EntryPointId != epmp.EntryPointId))
                    {
                        this.deletedEntryPointList.Add(epmp);
                    }    
                }
                epmpIdList.Add(epmp);
                this.entryPointMapPositionDDPList.Remove(item);
                this.FloorPlanViewModel.EntryPointMapPositions.Remove(epmp);
                this.FloorPlanViewModel.DeletedEntryPointMapPositions.Add(epmp);
            }

            this.MessengerInstance.Send<EntryPointsDeletedFromFloorPlanMessage>(new EntryPointsDeletedFromFloorPlanMessage(epmpIdList.Select(mp => mp.EntryPointId).ToList(), this.FloorPlanViewModel.Id));
        }

        /// <summary>
        /// Every position's flag is set, true for listed ids and false for all others, so earlier
        /// highlights are cleared.
        /// </summary>
        private void UpdateHiglightedMapPositions(IEnumerable<int> entryPointIdList)
        {
            foreach (var current in this.entryPointMapPositionDDPList)
            {
                var item = current.Item as EntryPointMapPositionItem;
                if (item != null)
                {
                    item.IsHighlighted = entryPointIdList.Contains(item.EntryPointId);
                }
            }
        }

        private void OnEntryPointVisualizationItemsHighlighted(EntryPointVisualizationItemsHighlightedMessage message)
        {
            this.UpdateHiglightedMapPositions(message.HighlightedEntryPointIdList);
        }

        private void OnEntryPointVisualizationItemSelectionChanged(EntryPointVisualizationItemSelectionChangedMessage message)
        {
            // A single selection is treated as a one-id highlight list, so selecting one entry
            // point removes the highlight from all others.
            this.UpdateHiglightedMapPositions(new List<int> { message.SelectedEntryPointId });
        }

        #endregion
    }
}
