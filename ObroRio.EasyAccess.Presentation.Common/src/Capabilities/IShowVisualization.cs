namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// Opens the visualization window.
    /// </summary>
    public interface IShowVisualization
    {
        void ShowVisualization();
    }
}
