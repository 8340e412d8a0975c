/*
 * Code-behind of the secondary login window; the constructor only loads its XAML.
 */
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class SecondaryLoginWindowView : Window
    {
        public SecondaryLoginWindowView()
        {
            this.InitializeComponent();
        }
    }
}
