/*
 * Code-behind for the main ribbon window. It limits the navigation pane's width while its splitter
 * is dragged, and collapses or expands the pane at a threshold. It also sets up the quick search
 * box and the backstage view's language, and exposes window activation through IActivateWindow.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Ribbon;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : DXRibbonWindow, IActivateWindow
    {
        public MainWindowView()
        {
            InitializeComponent();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void SplitterDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Proposed width is the current width plus the drag offset.
            var width = NavBar.ActualWidth + e.HorizontalChange;

            // A collapsed pane ignores the drag until the proposed width reaches 80, then expands
            // and falls through to the range checks below. For example, 40 plus 45 gives 85, which
            // expands the pane and sets MaxWidth to 85.
            if (!NavPaneView.IsExpanded)
            {
                if (width >= 80)
                {
                    NavPaneView.IsExpanded = true;
                }
                else
                {
                    return;
                }
            }

            // The usable range is 80 to 300. With a width of 250 and an offset of +60 the result
            // is 310, so the drag is cancelled and the width stays at 250. With 100 and -30 the
            // result is 70, so the pane collapses.
            if (width > 300)
            {
                Splitter.CancelDrag();
            }
            else
            {
                if (width < 80)
                {
                    NavPaneView.IsExpanded = false;
                    Splitter.CancelDrag();
                }
                else
                {
                    NavBar.MaxWidth = width;
                }
            }
        }

        private void QuickSearchOnLoaded(object sender, RoutedEventArgs e)
        {
            // Expects at least one button on the search box and replaces the first one's glyph
            // with the search icon.
            var buttonEdit = (ButtonEdit)sender;
            ((ButtonInfo)buttonEdit.ActualButtons[0]).GlyphKind = GlyphKind.Search;
        }

        private void QuickSearchOnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            QuickSearch.OpenPopupCommand.Execute(null);
            // Opens the results popup and pushes the typed value to the bound source at once on
            // each change.
            QuickSearch.GetBindingExpression(BaseEdit.EditValueProperty)?.UpdateSource();
        }

        private void BackstageViewControlOnLoaded(object sender, RoutedEventArgs e)
        {
            var backstageViewControl = (BackstageViewControl)sender;
            // Copies the window's Language to the backstage view so its culture-dependent
            // formatting matches the window.
            backstageViewControl.Language = Language;
        }

        bool IActivateWindow.Activate()
        {
            // Forwards to Window.Activate, which returns whether the window was brought to the
            // foreground.
            return base.Activate();
        }
    }
}
