/*
 * Code-behind that only loads the XAML of the Elm grid view.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Devices.Views
{
    public partial class ElmGridView : UserControl
    {
        public ElmGridView()
        {
            this.InitializeComponent();
        }
    }
}
