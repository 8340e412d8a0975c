// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Bars): the bar manager with its items and bars, and
// the item links of a bar, as the project's XAML declares them. Compile-only: no toolbars are drawn.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    /// <summary>Holds the bar items and bars for the content it wraps.</summary>
    public class BarManager : ContentControl
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        public ObservableCollection<Bar> Bars { get; } = new ObservableCollection<Bar>();
    }

    public abstract class BarItem : FrameworkContentElement
    {
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>A toolbar; ItemLinks name the items it shows.</summary>
    [ContentProperty("ItemLinks")]
    public class Bar : FrameworkContentElement
    {
        public ObservableCollection<BarItemLinkBase> ItemLinks { get; } = new ObservableCollection<BarItemLinkBase>();
    }

    public abstract class BarItemLinkBase : FrameworkContentElement
    {
    }

    /// <summary>A link to a bar item, named by the item's x:Name.</summary>
    public class BarItemLink : BarItemLinkBase
    {
        public string BarItemName { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }
}
