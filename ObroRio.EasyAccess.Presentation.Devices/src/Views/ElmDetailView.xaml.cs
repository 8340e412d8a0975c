/*
 * Code-behind that only loads the XAML of the Elm detail view.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Devices.Views
{
    public partial class ElmDetailView : UserControl
    {
        public ElmDetailView()
        {
            this.InitializeComponent();
        }
    }
}
