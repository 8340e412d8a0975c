/*
 * Builds the list of child thumbnails for a hierarchy node. LoadAsync stores the node id in a
 * field and starts the parameterless Load through the dispatcher service, which reads that field
 * back. It also hands the service a continuation callback and a lambda that raises a change
 * notification for all properties. Load(int) can also be called directly. It makes one thumbnail
 * for each child, fills in floor plan images where they exist, and replaces the whole collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class ThumbnailListViewModel : ViewModelBase
    {
        private readonly IHierarchyManager hierarchyManager;
        private readonly IFloorPlansManager floorplanManager;
        private readonly IUiServicesFacade uiServiceFacade;
        private ObservableCollection<ChildThumbnail> thumbnails;

        /// <summary>
        /// Carries the id from LoadAsync to the parameterless Load, which the dispatcher service
        /// runs later.
        /// </summary>
        private int hierarchyId;

        public ThumbnailListViewModel(IUiServicesFacade uiServicesFacade, IHierarchyManager hierarchyManager,
            IFloorPlansManager floorPlansManager)
        {
            this.uiServiceFacade = uiServicesFacade;
            this.hierarchyManager = hierarchyManager;
            this.floorplanManager = floorPlansManager;
        }

        public ObservableCollection<ChildThumbnail> Thumbnails
        {
            get { return this.thumbnails; }
            // The setter raises no change notification, and Load raises one itself after it
            // assigns the new collection.
            set { this.thumbnails = value; }
        }

        public void LoadAsync(int hierarchyId, Action callbackAction)
        {
            this.hierarchyId = hierarchyId;
            this.uiServiceFacade.DispatcherService.RunAsyncAndContinue(Load,
                callbackAction, null, () => this.RaisePropertyChanged(string.Empty));
        }

        private void Load()
        {
            this.Load(this.hierarchyId);
        }

        public void Load(int hierarchyId)
        {
            // Each child hierarchy gives one thumbnail with its name and id. The Image property is
            // set in the loop below.
            var thumbnails = new ObservableCollection<ChildThumbnail>(
                this.hierarchyManager.GetAllChildrenHierarchy(hierarchyId).Select(
                    h => new ChildThumbnail {Name = h.Name, HierarchyId = h.Id}));

            foreach (ChildThumbnail thumbnail in thumbnails)
            {
                // Runs one floor plan lookup for each child. For example, three children where two
                // have floor plans give three thumbnails, two of them with images and one left
                // without.
                var floorplan = this.floorplanManager.GetFloorPlanByHierarchyId(thumbnail.HierarchyId);
                if (floorplan != null)
                {
                    thumbnail.Image = floorplan.Thumbnail;
                }
            }

            // The collection is built in full before it is assigned, so bindings never see it half
            // filled. The empty property name in the next line tells WPF bindings that all
            // properties changed.
            this.Thumbnails = thumbnails;
            this.RaisePropertyChanged(string.Empty);
        }
    }
}
