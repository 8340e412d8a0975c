using Autofac;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Visualization;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System;
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    /// <summary>
    /// Keeps two working scopes apart: a read-only one for viewing and an edit one that exists only
    /// between EditModeOn and EditModeOff. A non-null editWorkingScope is the sign that edit mode
    /// is on.
    /// </summary>
    public class FloorPlanController : IFloorPlanController, GalaSoft.MvvmLight.ICleanup
    {
        private readonly IScopeManager scopeManager;
        private Autofac.ILifetimeScope readOnlyWorkingScope;
        private Autofac.ILifetimeScope editWorkingScope;
        private GalaSoft.MvvmLight.Messaging.IMessenger messenger;
        private FloorPlanViewModel oldFloorPlanViewModel;
        private FloorPlanViewModel floorplanViewModel;
        private IUiServicesFacade uiServices;


        /// <summary>
        /// Creates a new instance of the FloorPlanController
        /// </summary>
        /// <param name="scopeManager">Will Create a Child scope from this to provide independent scopes</param>
        /// <param name="uiServices">Used for the edit/save on maintenance mode feature</param>
        /// <param name="messenger">Sends messages to the rest of the system</param>
        public FloorPlanController(IChildScopeManager scopeManager, IUiServicesFacade uiServices,
            GalaSoft.MvvmLight.Messaging.IMessenger messenger)
        {
            if (scopeManager == null)
            {
                throw new ArgumentNullException("scopeManager");
            }
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }
            if (messenger == null)
            {
                throw new ArgumentNullException("messenger");
            }

            this.scopeManager = scopeManager;
            this.uiServices = uiServices;
            this.messenger = messenger;
 
            // Must run before the scope is captured below, because Initialize creates the working
            // scope that readOnlyWorkingScope stores.
            Initialize(false);

            readOnlyWorkingScope = this.scopeManager.WorkingScope;
        }

        #region Initialization

        private void Initialize(bool editMode)
        {
            scopeManager.InitializeWorkingScope();
            // Read-only scopes turn tracking off and edit scopes turn it on, so only a view model
            // loaded in edit mode records the changes that SaveChanges writes.
            scopeManager.WorkingScope.Resolve<ObroRio.EasyAccess.Data.DataLayer.Repositories.UnitOfWorkTracking>().NoTracking = !editMode;

            var resolver = scopeManager.WorkingScope.Resolve<Presentation.Common.Controllers.IComponentResolver>();
            floorplanViewModel = resolver.ResolveNamed<FloorPlanViewModel>(scopeManager.WorkingScope, "FloorPlan");
        }

        #endregion

        #region Properties

        /// <summary>
        /// The Floor Plan ViewModel
        /// </summary>
        public FloorPlanViewModel FloorplanViewModel
        {
            get { return this.floorplanViewModel; }
        }

        #endregion

        #region Methods

        #region Edit Mode

        /// <summary>
        /// Returns false when already in edit mode, when there is no image, or when anything
        /// throws; true only once a tracked copy of the same floor plan is loaded.
        /// </summary>
        public bool EditModeOn()
        {
            if (this.editWorkingScope != null)
            {
                return false;
            }

            try
            {
                if (FloorplanViewModel.Image == null)
                    return false; // we don't have permission to edit without an image

                // The read-only view model is kept so it can be restored whether the user saves,
                // declines or the save fails.
                oldFloorPlanViewModel = floorplanViewModel;

                Initialize(true);
                this.editWorkingScope = scopeManager.WorkingScope;

                // Loads synchronously into the new tracked view model, using the hierarchy of the
                // read-only copy.
                FloorplanViewModel.Load(oldFloorPlanViewModel.Entity.HierarchyId);
                return true;
            }
            catch (System.Exception)
            {
                if (this.editWorkingScope != null)
                {
                    ReturnToReadMode();
                }
                return false;
            }
        }

        /// <summary>
        /// Switches the edit mode to off. Will look for changes, if there where any then user
        /// will be asked if wants to save the modifications.
        /// </summary>
        /// <returns>False : if in edit mode AND user selects to save change, 
        /// this methods doesn't return until saving process finished and will 
        /// return false in case of error saving changes.
        /// True : if not edit mode, or the user doesnt wants to save changes.
        /// See also <seealso cref="EditModeOn"/></returns>
        public bool EditModeOff()
        {
            var hierarchySelected = false;
            if (this.editWorkingScope == null)
            {
                return false; // not in edit mode
            }

            var message = VisualizationStrings.SaveConfirmationTitle;
            var title = VisualizationStrings.SaveConfirmationMessage;
            // The title and message strings are passed crosswise to ShowMessage, so the names and
            // the arguments do not line up.
            var result = uiServices.MessageBoxService.ShowMessage(title, message, MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                // A failed save keeps the edit view model and the edit scope, so the
                // controller stays in edit mode and EditModeOff can be called again.
                if (!FloorplanViewModel.SaveChanges()) //Needs to try to save it to know if its possible
                {
                    return false;
                }
            }
            else
            {
                // Declining to save re-sends the selected hierarchy below so the rest of the
                // system reloads from unsaved-free data.
                hierarchySelected = true;
            }

            ReturnToReadMode();

            this.messenger.Send(new DisableVisualizationHierarchyMessage(Presentation.Common.Visualization.VisualizationMode.ReadMode));
            if (hierarchySelected)
            {
                this.messenger.Send(new VisualizationHierarchySelectedMessage(this.FloorplanViewModel.Entity.HierarchyId));
            }

            return true;
        }

        private void ReturnToReadMode()
        {
            // Restore, release and re-create in this order: the edit view model is cleaned up
            // before its scope is released, and the new read-only scope is created afterwards.
            UseOldViewModel();
            DisposeEditScope();
            Initialize(false);

            // Reloads into the fresh read-only view model so saved changes from the edit scope
            // show up.
            this.floorplanViewModel.Load(this.oldFloorPlanViewModel.Entity.HierarchyId);
        }

        private void UseOldViewModel()
        {
            // Cleans up whichever view model is current, which is the edit one when called from
            // EditModeOff.
            floorplanViewModel.Cleanup();
            floorplanViewModel = oldFloorPlanViewModel;
        }

        public void Cleanup()
        {
            FloorplanViewModel.Cleanup();
            DisposeEditScope();

            // Only set once edit mode has been entered; cleared so a second Cleanup does not clean
            // it twice.
            if(this.oldFloorPlanViewModel != null)
            {
                this.oldFloorPlanViewModel.Cleanup();
                this.oldFloorPlanViewModel = null;
            }
        }

        private void DisposeEditScope()
        {
            if(this.editWorkingScope != null)
            {
                // The scope manager holds the working scope, so releasing it there disposes the
                // edit scope.
                scopeManager.ReleaseWorkingScope();
                this.editWorkingScope = null;
            }
        }

        #endregion

        #endregion
    }
}
