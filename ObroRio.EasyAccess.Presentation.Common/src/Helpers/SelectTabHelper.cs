/*
 * An attached bool property that hooks a handler to a detail tab control's SelectionChanged event.
 * On each tab switch the handler walks the TableViews under the owning TableView's logical parent
 * that show a column chooser. It hides their choosers in tree order until it reaches the one whose
 * header belongs to the selected tab. Nothing is hidden while focus is in the extended column
 * chooser or on a close button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Presentation.Common.Utils;

namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{
    public static class SelectTabHelper
    {

        /// <summary>
        /// The callback ignores the new value and subscribes each time the value changes. d must be
        /// a DetailTabControl, then cast on to DXTabControl, or the cast throws.
        /// </summary>
        public static readonly DependencyProperty SelectionChangedProperty =
    DependencyProperty.RegisterAttached("SelectionChanged", typeof(bool), typeof(SelectTabHelper),
        new UIPropertyMetadata(false, (d, e) =>
        {
            ((DXTabControl)(DetailTabControl)d).SelectionChanged += DetailTabControlOnSelectionChanged;
        }));
        
        public static bool GetSelectionChanged(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectionChangedProperty);
        }

        public static void SetSelectionChanged(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectionChangedProperty, value);
        }

        private static void DetailTabControlOnSelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            DetailTabControl tabControl = (DetailTabControl)sender;
            TableView tableView = tabControl.GetParent<TableView>();
            // When nothing has keyboard focus, or focus sits in the extended column chooser tree,
            // every chooser stays open.
            if (Keyboard.FocusedElement == null || Keyboard.FocusedElement is ExtendedColumnChooserTreeListView)
            {
                return;
            }

            // The same applies when focus is on a Button named PART_CloseButton.
            if (Keyboard.FocusedElement is Button button && button.Name== "PART_CloseButton")
            {
                return;
            }

            foreach (var linkedTableView in FindLogicalChildren<TableView>(tableView.Parent).Where(tv=>tv.IsColumnChooserVisible))
            {
                // When the view's DetailHeaderContent equals the selected tab's header, the loop
                // stops, so that view and any after it keep their chooser open.
                if (((tabControl.SelectedContainer.Content as DetailDescriptorContainer)?.Content as DataControlDetailDescriptor)?.HeaderContent == linkedTableView.DetailHeaderContent)
                {
                    break;
                }
                linkedTableView.HideColumnChooser();
                linkedTableView.IsColumnChooserVisible = false;
            }
        }

        
        /// <summary>
        /// Walks depth-first and pre-order, yielding a match before its descendants. It skips
        /// non-DependencyObject children and yields nothing for null.
        /// </summary>
        private static IEnumerable<T> FindLogicalChildren<T>(DependencyObject depObj)
            where T : DependencyObject
        {
            if (depObj != null)
            {
                foreach (var child in LogicalTreeHelper.GetChildren(depObj).OfType<DependencyObject>())
                {
                    if (child is T item)
                    {
                        yield return item;
                    }

                    foreach (T childOfChild in FindLogicalChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
