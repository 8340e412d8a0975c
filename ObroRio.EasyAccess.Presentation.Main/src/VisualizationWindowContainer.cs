/*
 * Builds the visualization window on demand from a child Autofac lifetime scope of the injected
 * container, resolving the window controller and five part controllers by name.
 * NavigateToVisualizationWindow builds and shows the window on its first call, and on later calls
 * only activates it. VisualizationCleanup cleans up the controllers, drops the window reference
 * and disposes the scope, so the next navigation builds a fresh set. The view properties read the
 * controller fields and work only between a navigation and a cleanup.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Controllers;
using System;
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Main
{
    public class VisualizationWindowContainer : IVisualizationWindowContainer
    {
        /// <summary>
        /// Root scope, kept for this object's lifetime; every window build starts a new child scope
        /// from it.
        /// </summary>
        private readonly ILifetimeScope container;
        /// <summary>
        /// Child scope that owns all resolved controllers; null before the first navigation and
        /// after cleanup.
        /// </summary>
        private ILifetimeScope visualizationScope;

        // The window controls.
        private Window visualizationWindow;
        private IController windowController;
        private IController doorGroupListController;
        private IController entryPointListController;
        private IController hierarchyTreeController;
        private IController mainViewController;
        private IController messageBoardController;

        public VisualizationWindowContainer(ILifetimeScope container)
        {
            this.container = container;
        }

        public Window VisualizationWindow => visualizationWindow;

        /// <summary>
        /// Throws if read before navigation or after cleanup, because the controller field is then
        /// null.
        /// </summary>
        public FrameworkElement DoorGroupListView => doorGroupListController.View;

        public FrameworkElement EntryPointListView => entryPointListController.View;

        public FrameworkElement HierarchyTree => hierarchyTreeController.View;

        public FrameworkElement MainView => mainViewController.View;

        public FrameworkElement MessageView => messageBoardController.View;

        #region Initialize Window

        /// <summary>
        /// Navigates to the visualization window.
        /// </summary>
        public void NavigateToVisualizationWindow()
        {
            // A null window means no controller set exists yet or the last one was cleaned up, so
            // a new scope and new controllers are created.
            if (visualizationWindow == null)
            {
                this.InitializeControllers();
                // The window is the window controller's view, so it exists only after
                // InitializeControllers has run.
                visualizationWindow = (Window)windowController.View;
                try
                {
                    visualizationWindow.Show();
                }
                catch (Exception ex)
                {
                    // The field is already assigned, so the error box is owned by the same window
                    // and execution continues to Activate.
                    MessageBox.Show(VisualizationWindow, ex.ToString());
                }
            }

            // Runs on every call, so a repeat navigation brings the existing window to the front
            // instead of building another.
            visualizationWindow.Activate();
        }

        /// <summary>
        /// Initializes the controllers.
        /// </summary>
        private void InitializeControllers()
        {
            visualizationScope = container.BeginLifetimeScope();
            // Each name selects a named registration; a name without a registration makes
            // resolution fail here, before any controller is initialized.
            windowController = visualizationScope.ResolveNamed<IController>("VisualizationWindow");
            doorGroupListController = visualizationScope.ResolveNamed<IController>("DoorGroupList");
            entryPointListController = visualizationScope.ResolveNamed<IController>("EntryPointList");
            hierarchyTreeController = visualizationScope.ResolveNamed<IController>("HierarchyTree");
            mainViewController = visualizationScope.ResolveNamed<IController>("Main");
            messageBoardController = visualizationScope.ResolveNamed<IController>("MessageBoard");

            doorGroupListController.Initialize(null);
            entryPointListController.Initialize(null);
            hierarchyTreeController.Initialize(null);
            mainViewController.Initialize(null);
            messageBoardController.Initialize(null);

            // The window controller is initialized last, after the five part controllers.
            windowController.Initialize(null);
        }


        #endregion

        #region Cleanup

        /// <summary>
        /// Cleanups visualization related controllers and windows.
        /// </summary>
        public void VisualizationCleanup()
        {
            // Controllers are cleaned up while the scope that resolved them is still alive.
            CleanUpControllers();        

            if (visualizationWindow != null)
            {
                // Only the reference is dropped; the window itself is not closed here.
                visualizationWindow = null;
            }

            if (visualizationScope != null)
            {
                // Disposing the child scope releases what it resolved, while the root container
                // stays usable for the next navigation.
                visualizationScope.Dispose();
                visualizationScope = null;
            }
        }

        /// <summary>
        /// Cleanups all visualization related controllers.
        /// </summary>
        private void CleanUpControllers()
        {
            // Each field is checked on its own, so cleanup before any navigation, or a second
            // cleanup, skips fields that are already null.
            if (windowController != null)
            {
                windowController.Cleanup();
                windowController = null;
            }

            if (doorGroupListController != null)
            {
                doorGroupListController.Cleanup();
                doorGroupListController = null;
            }

            if (entryPointListController != null)
            {
                entryPointListController.Cleanup();
                entryPointListController = null;
            }

            if (hierarchyTreeController != null)
            {
                hierarchyTreeController.Cleanup();
                hierarchyTreeController = null;
            }

            if (mainViewController != null)
            {
                mainViewController.Cleanup();
                mainViewController = null;
            }

            if (messageBoardController != null)
            {
                messageBoardController.Cleanup();
                messageBoardController = null;
            }
        }

        #endregion


    }
}
