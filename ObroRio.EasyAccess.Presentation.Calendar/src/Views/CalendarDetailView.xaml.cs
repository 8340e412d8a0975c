/*
 * Code-behind for the calendar detail view used under the FocusPro and Foreign philosophies; after
 * the view has loaded, it asks its Calendar control to apply the colored-dates template.
 */
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Calendar.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Calendar.Views
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public partial class CalendarDetailView
    {
        public CalendarDetailView()
        {
            InitializeComponent();
            Loaded += CalendarDetailView_Loaded;
        }

        public void CalendarDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            Calendar.ApplyColoredDatesTemplate();
        }
    }
}
