using System.Collections.ObjectModel;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.SpeedyMatrix.ViewModels;

namespace ObroRio.EasyAccess.Presentation.SpeedyMatrix.Views
{
    /// <summary>
    /// The matrix printing options dialog. A list box's selection can't be bound, so each change is
    /// copied into the view model's selection list, which enables its assign and unassign commands.
    /// </summary>
    public partial class MatrixPrintingOptionsView : UserControl
    {
        public MatrixPrintingOptionsView()
        {
            this.InitializeComponent();
        }

        private MatrixPrintingOptionsViewModel ViewModel => this.DataContext as MatrixPrintingOptionsViewModel;

        private void OnUnassignedSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Copy(this.UnassignedEntryPoints, this.ViewModel?.SelectedUnassignedEntryPointList);
        }

        private void OnAssignedSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Copy(this.AssignedEntryPoints, this.ViewModel?.SelectedAssignedEntryPointList);
        }

        private static void Copy(ListBox listBox, ObservableCollection<EntryPointSectorItem> selection)
        {
            if (selection == null)
            {
                return;
            }

            selection.Clear();
            foreach (EntryPointSectorItem item in listBox.SelectedItems)
            {
                selection.Add(item);
            }
        }
    }
}
