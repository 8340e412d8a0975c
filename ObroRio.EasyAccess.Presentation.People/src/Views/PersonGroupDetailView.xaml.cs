/*
 * Code-behind of the person group detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.People.Views
{
    public partial class PersonGroupDetailView : UserControl
    {
        public PersonGroupDetailView()
        {
            this.InitializeComponent();
        }
    }
}
