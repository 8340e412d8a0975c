/*
 * Shows the visualization by delegating to the injected window container. The constructor does not
 * check for null, so a null container fails only when ShowVisualization is called.
 */
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    public class ShowVisualizationWindow : IShowVisualization
    {
        public ShowVisualizationWindow(IVisualizationWindowContainer windowContainer)
        {
            this.windowContainer = windowContainer;
        }

        public void ShowVisualization()
        {
            windowContainer.NavigateToVisualizationWindow();
        }

        readonly IVisualizationWindowContainer windowContainer;
    }
}
