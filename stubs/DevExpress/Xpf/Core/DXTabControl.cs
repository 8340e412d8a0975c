// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Core and .Core.Native): the tab control and its
// items, with the selection and its change event. Compile-only: no tab strip is drawn.
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core.Native;

namespace DevExpress.Xpf.Core
{
    public delegate void TabControlSelectionChangedEventHandler(object sender, TabControlSelectionChangedEventArgs e);

    public class TabControlSelectionChangedEventArgs : RoutedEventArgs
    {
        public TabControlSelectionChangedEventArgs(int oldSelectedIndex, int newSelectedIndex, object oldSelectedItem, object newSelectedItem)
        {
            OldSelectedIndex = oldSelectedIndex;
            NewSelectedIndex = newSelectedIndex;
            OldSelectedItem = oldSelectedItem;
            NewSelectedItem = newSelectedItem;
        }

        public int OldSelectedIndex { get; private set; }

        public int NewSelectedIndex { get; private set; }

        public object OldSelectedItem { get; private set; }

        public object NewSelectedItem { get; private set; }
    }

    /// <summary>Tabs; the XAML puts DXTabItems in as items. SelectionChanged follows SelectedIndex.</summary>
    public class DXTabControl : SelectorBase<DXTabControl, DXTabItem>
    {
        public event TabControlSelectionChangedEventHandler SelectionChanged;

        /// <summary>The tab item of the selected tab, or null.</summary>
        public DXTabItem SelectedContainer
        {
            get { return SelectedIndex < 0 ? null : ContainerFromIndex(SelectedIndex); }
        }

        protected override void OnSelectedIndexChanged(int oldIndex, int newIndex)
        {
            SelectionChanged?.Invoke(this, new TabControlSelectionChangedEventArgs(oldIndex, newIndex, ItemAt(oldIndex), ItemAt(newIndex)));
        }
    }

    public class DXTabItem : TabItem
    {
    }
}

namespace DevExpress.Xpf.Core.Native
{
    /// <summary>An items control with one selected item, addressed by SelectedIndex.</summary>
    public abstract class SelectorBase<TSelector, TItem> : ItemsControl
        where TSelector : SelectorBase<TSelector, TItem>
        where TItem : FrameworkElement
    {
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(SelectorBase<TSelector, TItem>),
                new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((SelectorBase<TSelector, TItem>)d).OnSelectedIndexChanged((int)e.OldValue, (int)e.NewValue)));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return ItemAt(SelectedIndex); }
        }

        protected virtual void OnSelectedIndexChanged(int oldIndex, int newIndex)
        {
        }

        protected object ItemAt(int index)
        {
            return index >= 0 && index < Items.Count ? Items[index] : null;
        }

        /// <summary>The item itself when it is a TItem, else its generated container.</summary>
        protected TItem ContainerFromIndex(int index)
        {
            return ItemAt(index) as TItem ?? ItemContainerGenerator.ContainerFromIndex(index) as TItem;
        }
    }
}
