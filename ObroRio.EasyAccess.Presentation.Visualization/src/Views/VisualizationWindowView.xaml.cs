/*
 * Code-behind for the visualization dialog window, a DXDialogWindow whose content is built from
 * its XAML by InitializeComponent.
 */
using DevExpress.Xpf.Core;

namespace ObroRio.EasyAccess.Presentation.Visualization.Views
{
    public partial class VisualizationWindowView:DXDialogWindow
    {
        #region ConstructorsAndInitialization
        public VisualizationWindowView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
