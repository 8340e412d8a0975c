/*
 * Code-behind of the UIU detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.Views
{
    public partial class UiuDetailView : UserControl
    {
        public UiuDetailView()
        {
            this.InitializeComponent();
        }
    }
}
