/*
 * Code-behind of the person detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.People.Views
{
    public partial class PersonDetailView : UserControl
    {
        public PersonDetailView()
        {
            this.InitializeComponent();
        }
    }
}
