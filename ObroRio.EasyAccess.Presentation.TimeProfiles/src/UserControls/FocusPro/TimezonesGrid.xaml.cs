/*
 * Code-behind for a grid of text editors and radio buttons that reports edits through one
 * EditValueChanging event, raised on each editor value change and each radio click. The key and
 * focus handlers share state: a preview key-down records whether Tab was pressed, and each
 * editor's LostFocus records which editor focus left. When Tab then moves focus onto a radio
 * button, focus is passed on to the next editor in the button's parent grid and its text is
 * selected. The first click on an editable editor selects all of its text instead of placing the
 * caret.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using ObroRio.EasyAccess.Presentation.Common.Utils;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.UserControls.FocusPro
{
    public partial class TimeZonesGrid
    {
        /// <summary>
        /// Set on every preview key-down and cleared on a left mouse press, so RadioButtonGotFocus
        /// acts only on keyboard tabbing.
        /// </summary>
        private bool isLastKeyTab;
        private object originalSource;
        /// <summary>
        /// Editor whose text a click has already selected; a second click on it passes through so
        /// the caret can be placed. Cleared whenever any editor loses focus.
        /// </summary>
        private TextEdit mouseSelectedTextEdit;

        public TimeZonesGrid()
        {
            InitializeComponent();
        }

        public event EventHandler EditValueChanging;

        private void OnEditValueChanging()
        {
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // causing a null call.
            var handler = EditValueChanging;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void TextEditOnValueChanging(object sender, EditValueChangingEventArgs e)
        {
            OnEditValueChanging();
        }

        private void RadioButtonOnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnEditValueChanging();
        }

        private void RadioButtonGotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var originalTextEdit = originalSource as TextEdit;
            if (isLastKeyTab && originalTextEdit != null)
            {
                var grid = (sender as RadioButton).GetParent<Grid>();

                var list = grid.FindVisualChildren<TextEdit>().ToList();
                // With four editors and the original at index 3, index becomes 4, equal to Count,
                // so nothing moves; an editor absent from the list gives -1 + 1 = 0.
                var index = list.IndexOf(originalTextEdit) + 1;
                if (index != list.Count)
                {
                    if (list[index].IsTabStop)
                    {
                        // Deferred at Background priority so it runs after the radio button has
                        // finished taking focus.
                        Dispatcher.InvokeAsync(
                            () =>
                                {
                                    if (!list[index].IsFocused)
                                    {
                                        list[index].Focus();
                                        list[index].SelectAll();
                                    }
                                },
                            System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
            }
        }

        private void TimeZonesGridOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            isLastKeyTab = e.Key == Key.Tab;
        }

        private void TimeZonesGridOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isLastKeyTab = false;
        }

        private void TextEditLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            originalSource = e.Source;
            mouseSelectedTextEdit = null;
        }

        private void TextEditPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var textEdit = sender as TextEdit;
            if (textEdit != null && !textEdit.IsReadOnly && textEdit != mouseSelectedTextEdit)
            {
                // Marking the event handled stops the click from placing the caret and dropping
                // the selection.
                e.Handled = true;
                textEdit.SelectAll();
                mouseSelectedTextEdit = textEdit;
            }
        }
    }
}
