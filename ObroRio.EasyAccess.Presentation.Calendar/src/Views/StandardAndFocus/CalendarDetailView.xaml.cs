/*
 * Code-behind for the UserControl calendar detail view used under the Standard and Focus
 * philosophies; like the other detail view, it applies the colored-dates template to its Calendar
 * control once Loaded fires.
 */
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Calendar.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Calendar.Views.StandardAndFocus
{
    /// <summary>
    /// Interaction logic for CalendarDetailView.xaml
    /// </summary>    
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public partial class CalendarDetailView : UserControl
    {
        public CalendarDetailView()
        {
            InitializeComponent();
            // The handler runs on every Loaded event, not just the first one.
            Loaded += CalendarDetailView_Loaded;
        }

        public void CalendarDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            Calendar.ApplyColoredDatesTemplate();
        }
    }
}
