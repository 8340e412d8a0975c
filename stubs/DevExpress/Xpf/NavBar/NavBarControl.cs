// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.NavBar): the navigation bar with its groups, items,
// selected item and views (the navigation pane). Compile-only: nothing is drawn.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.NavBar
{
    /// <summary>
    /// Keeps the bar's groups, its two-way-bindable SelectedItem and its View, and draws nothing.
    /// Setting View points that view's NavBar back at the bar. SelectItem on the view then searches
    /// the groups in order: in the first group holding the item it sets SelectedItemIndex and the
    /// bar's SelectedItem. An item found in no group changes nothing.
    /// </summary>
    public class NavBarControl : Control
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(NavBarControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(NavBarViewBase), typeof(NavBarControl),
                new PropertyMetadata(null, OnViewChanged));

        public ObservableCollection<NavBarGroup> Groups { get; } = new ObservableCollection<NavBarGroup>();

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public NavBarViewBase View
        {
            get { return (NavBarViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = e.NewValue as NavBarViewBase;
            if (view != null) view.NavBar = (NavBarControl)d;
        }
    }

    [ContentProperty("Items")]
    public class NavBarGroup : FrameworkContentElement
    {
        public NavBarGroup()
        {
            SelectedItemIndex = -1;
        }

        public ObservableCollection<NavBarItem> Items { get; } = new ObservableCollection<NavBarItem>();

        public int SelectedItemIndex { get; set; }
    }

    public class NavBarItem : FrameworkContentElement
    {
        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }
    }

    /// <summary>The element that shows a NavBarItem (its Content).</summary>
    public class NavBarItemControl : ContentControl
    {
    }

    /// <summary>How a NavBarControl lays out its groups; Click comes from its items.</summary>
    public abstract class NavBarViewBase : Control
    {
        public NavBarControl NavBar { get; internal set; }

        public event RoutedEventHandler Click;

        /// <summary>Selects the item: its group's SelectedItemIndex and the bar's SelectedItem.</summary>
        public void SelectItem(NavBarItem item)
        {
            if (NavBar == null || item == null) return;
            foreach (var group in NavBar.Groups)
            {
                var index = group.Items.IndexOf(item);
                if (index < 0) continue;
                group.SelectedItemIndex = index;
                NavBar.SelectedItem = item;
                return;
            }
        }
    }

    /// <summary>The Outlook-style pane; IsExpanded false shows it collapsed to icons.</summary>
    public class NavigationPaneView : NavBarViewBase
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(NavigationPaneView), new PropertyMetadata(true));

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }
    }
}
