/*
 * Code-behind that only loads the XAML of the SearchNewElm view.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Devices.Views
{
    public partial class SearchNewElmView : UserControl
    {
        public SearchNewElmView()
        {
            this.InitializeComponent();
        }
    }
}
