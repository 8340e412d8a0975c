using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Visualization;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Infrastructure;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    /// <summary>
    /// ViewModel for the FloorPlan
    /// </summary>
    public class FloorPlanViewModel : EntityViewModel<FloorPlan>
    {
        //Services
        private readonly IFloorPlansManager floorplansManager;
        /// <summary>
        /// Services come from the controller's current working scope, so a view model resolved in
        /// an edit scope reads and writes through a change-tracking unit of work.
        /// </summary>
        private readonly IEntryPointMapPositionManager entrypointMapPositionManager;
        private readonly IHierarchyManager hierarchyManager;

        // Flags
        private readonly Philosophy currentPhilosophy;
        //Fields
        private int hierarchyId;
        /// <summary>
        /// Items currently on the map, including ones added by CreateEntryPointMapPosition that are
        /// not yet saved.
        /// </summary>
        private ObservableCollection<EntryPointMapPositionItem> entryPointMapPositions;
        /// <summary>
        /// Items removed from the map; SaveChanges deletes them. Nothing in this class fills the
        /// list, so callers must add to it.
        /// </summary>
        private IList<EntryPointMapPositionItem> deletedEntryPointMapPositions;

        private IEntryPointsManager entryPointManager;

        private IUiServicesFacade uiServicesFacade;
        private IUnitOfWorkService unitOfWork;

        /// <summary>
        /// Creates a new instance of the FloorPlanViewModel class
        /// </summary>
        /// <param name="uiServicesFacade">Used to show messages and to run the asynchronous loading</param>
        /// <param name="currentUserManager">Used to get current user informations</param>
        /// <param name="floorplansManager">Get floorplans information</param>
        /// <param name="entryPointManager">Get EntryPoint information</param>
        /// <param name="entrypointMapPositionManager">Get EntryPointMapPosition information</param>
        /// <param name="hierarchyManager">Get Hierarchy information</param>
        /// <param name="unitOfWork">Saves floorplan and entrypointmappositions</param>
        public FloorPlanViewModel(IUiServicesFacade uiServicesFacade, ICurrentUserManager currentUserManager,
            IFloorPlansManager floorplansManager, IEntryPointsManager entryPointManager,
            IEntryPointMapPositionManager entrypointMapPositionManager, IHierarchyManager hierarchyManager, IUnitOfWorkService unitOfWork)
        {
            this.uiServicesFacade = uiServicesFacade;

            this.entryPointMapPositions = new ObservableCollection<EntryPointMapPositionItem>();
            this.deletedEntryPointMapPositions = new List<EntryPointMapPositionItem>();
            this.floorplansManager = floorplansManager;
            this.entrypointMapPositionManager = entrypointMapPositionManager;
            this.hierarchyManager = hierarchyManager;
            this.entryPointManager = entryPointManager;
            this.unitOfWork = unitOfWork;

            // Read once at construction; every item created or loaded later is given this same
            // philosophy.
            this.currentPhilosophy = currentUserManager.GetCurrentLockingPlanPhilosophy();
        }

        #region Public Properties

        /// <summary>
        /// True if the image of the floorplan is not null
        /// </summary>
        public bool IsFloorPlanVisible
        {
            get { return this.Entity?.FloorPlanImage?.Bitmap != null; }
        }

        public byte[] Image
        {
            get { return this.Entity?.FloorPlanImage?.Bitmap; }
        }

        public IList<EntryPointMapPositionItem> DeletedEntryPointMapPositions
        {
            get { return this.deletedEntryPointMapPositions; }
            set
            {
                this.deletedEntryPointMapPositions = value;
                this.RaisePropertyChanged(() => this.DeletedEntryPointMapPositions);
            }
        }
        
        public ObservableCollection<EntryPointMapPositionItem> EntryPointMapPositions
        {
            get { return this.entryPointMapPositions; }
            set
            {
                this.entryPointMapPositions = value;
                this.RaisePropertyChanged(() => this.EntryPointMapPositions);
            }
        }

        /// <summary>
        /// Name of the Floorplan if the hierarchy exists, empty otherwise
        /// </summary>
        public string Name
        {
            get
            {
                // A HierarchyId of 0 is treated as no hierarchy even when a Hierarchy object is
                // attached.
                if (this.Entity == null || this.Entity.HierarchyId == 0 || this.Entity.Hierarchy == null)
                {
                    return string.Empty;
                }
                return this.Entity.Hierarchy.Name;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Creates an EntryPointPosition with the entryPoint visualization and the coordinates.
        /// </summary>        
        /// <param name="entryPoint">The current entry point visualization</param>
        /// <param name="x">X coordinate of the entry point</param>
        /// <param name="y">Y coordinate of the entry point</param>
        public EntryPointMapPositionItem CreateEntryPointMapPosition(EntryPointVisualizationItem entryPoint, double x, double y)
        {
            var entryPointMapPosition = this.entrypointMapPositionManager.CreateNew();
            entryPointMapPosition.EntryPointId = entryPoint.Id;
            // Uses the id of the currently loaded floor plan, so Load must have been called first;
            // for a new, unsaved floor plan this is whatever id CreateNew assigned.
            entryPointMapPosition.FloorPlanId = this.Id;
            entryPointMapPosition.X = x;
            entryPointMapPosition.Y = y;

            entryPointMapPosition.EntryPoint = this.entryPointManager.GetEntryPointWithDetails(entryPointMapPosition.EntryPointId);

            var item = new EntryPointMapPositionItem(entryPointMapPosition, this.currentPhilosophy);
            // Newly placed items start highlighted so the user sees which one was just added.
            item.IsHighlighted = true;
            // Only added to the collection here; the position is written to the database on the
            // next SaveChanges.
            this.EntryPointMapPositions.Add(item);
            return item;
        }

        /// <summary>
        /// Loads all properties for the floorplan with corresponding hierarchyId,
        /// it the floorplan doesn't exists, will create a new one.
        /// </summary>
        /// <param name="hierarchyId">hierarchiId of the floorplan to load</param>
        /// <param name="callbackAction">Async method execution callback method</param>
        public void LoadAsync(int hierarchyId, System.Action callbackAction)
        {
            this.hierarchyId = hierarchyId;
            // Reload reads the hierarchyId field, so the field is set before queuing and a second
            // call before the first runs loads the later id.
            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(Reload, callbackAction, null, null);
        }

        /// <summary>
        /// Loads all properties for the floorplan with corresponding hierarchyId,
        /// it the floorplan doesn't exists, will create a new one.
        /// </summary>
        /// <param name="hierarchyId">hierarchiId of the floorplan to load</param>
        public void LoadAsync(int hierarchyId)
        {
            LoadAsync(hierarchyId, () => { });
        }

        /// <summary>
        /// Loads all properties for the floorplan with corresponding hierarchyId,
        /// it the floorplan doesn't exists, will create a new one.
        /// </summary>
        /// <param name="hierarchyId">hierarchiId of the floorplan to load</param>
        public void Load(int hierarchyId)
        {
            this.hierarchyId = hierarchyId;
            var floorplan = this.floorplansManager.GetFloorPlanByHierarchyId(hierarchyId);
            if (floorplan == null)
            {
                // When no floor plan exists for the hierarchy, an unsaved one is created with no
                // image, which makes Image null and blocks edit mode in the controller.
                floorplan = this.floorplansManager.CreateNew();
                floorplan.HierarchyId = hierarchyId;
                floorplan.Hierarchy = this.hierarchyManager.GetHierarchy(hierarchyId);
            }
            else
            {
                this.floorplansManager.LoadImageForFloorPlan(floorplan);
                // Links the image back to its floor plan after the image is loaded separately.
                floorplan.FloorPlanImage.ImageOf = floorplan;
            }
            this.SetEntity(floorplan);
            LoadEntryPointMapPosition();

            // An empty property name tells listeners that every property changed, since entity,
            // image, name and positions were all replaced.
            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Call if you want to save changes for the <see cref="FloorPlan"/>
        /// </summary>
        /// <returns>True : if there where no problems saving changes, False : There where concurrency issues</returns>
        public bool SaveChanges()
        {
            try
            {
                // Marks the floor plan's timestamp as modified so that, when another user has
                // saved the same floor plan meanwhile, the unit of work raises
                // DbUpdateConcurrencyException.
                this.unitOfWork.SetEntityTimestampModified(this.Entity);
                foreach (var item in EntryPointMapPositions)
                {
                    this.entrypointMapPositionManager.InsertOrUpdate(item.Entity);
                }
                // Deletions run after the insert/update pass; an item that is in both lists gets
                // updated and then deleted.
                foreach (var item in DeletedEntryPointMapPositions)
                {
                    this.entrypointMapPositionManager.DeleteEntryPointMapPosition(item.Entity);
                }
                this.unitOfWork.SaveChanges();
            }
            catch (DbUpdateConcurrencyException)
            {
                this.uiServicesFacade.MessageBoxService.ShowMessage(VisualizationStrings.ConcurrencyWarningMessage);
                return false;
            }
            return true;
        }
        #endregion

        #region Private Methods
        private void Reload()
        {
            this.Load(this.hierarchyId);
        }
        /// <summary>
        /// Clears and refills the same collection instead of replacing it, so bindings to
        /// EntryPointMapPositions stay attached.
        /// </summary>
        private void LoadEntryPointMapPosition()
        {
            this.EntryPointMapPositions.Clear();

            var entrypointPositions = this.entrypointMapPositionManager.GetEntryPointMapPositionForFloorPlan(this.Id);

            foreach (var position in entrypointPositions)
            {
                this.EntryPointMapPositions.Add(new EntryPointMapPositionItem(position,this.currentPhilosophy));
            }
        }
        #endregion
    }
}
