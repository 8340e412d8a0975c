using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Holds the visualization window and the views it is made of, which live in a scope of
    /// their own.
    /// </summary>
    public interface IVisualizationWindowContainer
    {
        Window VisualizationWindow { get; }

        FrameworkElement DoorGroupListView { get; }

        FrameworkElement EntryPointListView { get; }

        FrameworkElement HierarchyTree { get; }

        FrameworkElement MainView { get; }

        FrameworkElement MessageView { get; }

        void NavigateToVisualizationWindow();

        void VisualizationCleanup();
    }
}
