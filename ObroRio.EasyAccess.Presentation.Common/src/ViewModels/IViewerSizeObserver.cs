namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Provides access to setting the Size of a window (in the visualization view) when resizing.</summary>
    public interface IViewerSizeObserver
    {
        /// <summary>
        /// Called on resize, once for each dimension.
        /// </summary>
        void SetHeight(double height);

        void SetWidth(double width);
    }
}
