/*
 * Code-behind of the VNT detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.Views
{
    public partial class VntDetailView : UserControl
    {
        public VntDetailView()
        {
            this.InitializeComponent();
        }
    }
}
