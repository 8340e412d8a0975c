/*
 * Shows the application version from SeaSystemInfo.GetApplicationVersion in VersionBlock, setting
 * it only after InitializeComponent has created the named XAML elements.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Helpers;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// Interaction logic for VersionInfoUserControl.xaml
    /// </summary>
    public partial class VersionInfoUserControl : UserControl
    {
        public VersionInfoUserControl()
        {
            InitializeComponent();
            VersionBlock.Text = SeaSystemInfo.GetApplicationVersion();
        }
    }
}
