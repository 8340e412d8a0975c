/*
 * Code-behind for a grid of text editors and radio buttons. It raises one EditValueChanging event
 * when a text value changes or a radio button is clicked. Key and mouse preview handlers track
 * whether Tab was the last key, and a text editor losing focus stores itself, so a Tab onto a
 * radio button is passed on to the next editor. A first mouse press on an editable editor selects
 * its text.
 */
using System;
using System.Linq;
using DevExpress.Xpf.Editors;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.UserControls.StandardAndFocus
{
  public partial class TimeZonesGrid
  {
    /// <summary>
    /// The editor that last lost focus, read when a radio button gains focus.
    /// </summary>
    private Object originalSource;
    private bool isLastKeyTab;
    /// <summary>
    /// The editor whose text the last mouse press selected; cleared on lost focus so the next click
    /// selects again.
    /// </summary>
    TextEdit mouseSelectedTextEdit;

    public TimeZonesGrid()
    {
      this.InitializeComponent();
    }


    public event EventHandler EditValueChanging;

    private void OnEditValueChanging()
    {
      var handler = EditValueChanging;
      if (handler != null)
      {
        handler.Invoke(this, EventArgs.Empty);
      }
    }

    private void TextEditOnValueChanging(object sender, EditValueChangingEventArgs e)
    {
      OnEditValueChanging();
    }

    private void RadioButtonOnClick(object sender, RoutedEventArgs e)
    {
      OnEditValueChanging();
    }

    private void RadioButtonGotFocus(object sender, RoutedEventArgs e)
    {
      var textEdit = originalSource as TextEdit;

      if (isLastKeyTab && textEdit != null)
      {
        var grid = (sender as RadioButton).GetParent<Grid>();
        var textEdits = grid.FindVisualChildren<TextEdit>().ToList();
        int currentIndex = textEdits.IndexOf(textEdit);
        int nextIndex = currentIndex + 1;

        // If the stored editor is last in the grid, focus stays on the radio button.
        if (nextIndex != textEdits.Count)
        {
          var textEditToFocus = textEdits[nextIndex];
          if (textEditToFocus.IsTabStop)
          {
            // Background priority queues this behind pending higher-priority dispatcher work, and
            // the IsFocused check skips editors already focused.
            var dispatcher = Dispatcher.InvokeAsync(() =>
                                                      {
                                                        if (!textEditToFocus.IsFocused)
                                                        {
                                                          textEditToFocus.Focus();
                                                          textEditToFocus.SelectAll();
                                                        }
                                                      }, System.Windows.Threading.DispatcherPriority.Background);
          }
        }
      }
    }

    private void TimeZonesGridOnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      isLastKeyTab = (e.Key == Key.Tab);
    }

    private void TimeZonesGridOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      isLastKeyTab = false;
    }

    private void TextEditLostFocus(object sender, RoutedEventArgs e)
    {
      originalSource = e.Source;
      this.mouseSelectedTextEdit = null;
    }

    private void TextEditPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      var textEdit = sender as TextEdit;
      if (textEdit != null && !textEdit.IsReadOnly && textEdit != this.mouseSelectedTextEdit)
      {
        // Marking the press handled keeps the full selection; a later press on the same editor
        // passes through normally.
        e.Handled = true;
        textEdit.SelectAll();
        this.mouseSelectedTextEdit = textEdit;
      }
    }
  }
}
