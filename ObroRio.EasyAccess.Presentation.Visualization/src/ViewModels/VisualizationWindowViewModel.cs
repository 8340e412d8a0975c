/*
 * View model for the visualization window. Its content properties pass through to the panes held
 * by the visualization window container, and its title is formatted from the current user's
 * locking plan name. The constructor registers with the messenger for CloseVisualizationMessage,
 * which closes the container's window and then runs the container's cleanup. The window-closing
 * command also runs that cleanup.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Autofac;
using ObroRio.EasyAccess.Common.Localization.Presentation.Visualization;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class VisualizationWindowViewModel : ViewModelBase
    {
        private readonly ICurrentUserManager currentUserManager;
        private readonly IVisualizationWindowContainer visualizationWindowContainer;
        private readonly ILogger logger;


        public VisualizationWindowViewModel(ILifetimeScope scope, ICurrentUserManager currentUserManager,
            IVisualizationWindowContainer visualizationWindowContainer, ILogger logger)
        {
            this.currentUserManager = currentUserManager;
            this.visualizationWindowContainer = visualizationWindowContainer;
            this.logger = logger;
            // The messenger registration uses this instance as recipient, so a
            // CloseVisualizationMessage sent from anywhere closes the window this view model
            // serves.
            MessengerInstance.Register<CloseVisualizationMessage>(this, CloseVisualizationWindow);
        }


        public string VisualizationTitle
        {
            get
            {
                // The name is read on every get and not cached, so the title shows the locking
                // plan current at the moment the binding reads it.
                var lp = this.currentUserManager.GetCurrentLockingPlanName();
                return string.Format(VisualizationStrings.VisualizationTitle, lp);
            }
        }

        /// <summary>
        /// Each pane property returns the container's element as is, so the view hosts the element
        /// instances that the container owns.
        /// </summary>
        public FrameworkElement DoorGroupListView
        {
            get { return this.visualizationWindowContainer.DoorGroupListView; }
        }

        public FrameworkElement EntryPointListView
        {
            get { return this.visualizationWindowContainer.EntryPointListView; }
        }

        public FrameworkElement HierarchyTree
        {
            get { return this.visualizationWindowContainer.HierarchyTree; }
        }

        public FrameworkElement MainView
        {
            get { return this.visualizationWindowContainer.MainView; }
        }

        public FrameworkElement MessageView
        {
            get { return this.visualizationWindowContainer.MessageView; }
        }


        public ICommand WindowClosingCommand
        {
            get
            {
                // A new SafeRelayCommand is built on every get, and the logger is passed to it.
                // The CancelEventArgs are ignored, so the close is never cancelled and only the
                // container cleanup runs.
                return new SafeRelayCommand<CancelEventArgs>(args => visualizationWindowContainer.VisualizationCleanup(),
                    this.logger);
            }
        }


        private void CloseVisualizationWindow(CloseVisualizationMessage msg)
        {
            // The window is closed before the container cleanup runs in the next line.
            visualizationWindowContainer.VisualizationWindow.Close();
            visualizationWindowContainer.VisualizationCleanup();
        }
    }
}
