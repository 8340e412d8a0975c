/*
 * Code-behind of the template view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class TemplateView : UserControl
    {
        public TemplateView()
        {
            this.InitializeComponent();
        }
    }
}
