// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Ribbon): the ribbon window, the ribbon control with its
// template parts and backstage state, and the backstage view. Compile-only: nothing is drawn.
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Ribbon
{
    public class DXRibbonWindow : DXWindow
    {
    }

    public class RibbonControl : Control
    {
        public static readonly DependencyProperty ApplicationMenuProperty =
            DependencyProperty.Register("ApplicationMenu", typeof(object), typeof(RibbonControl));

        /// <summary>
        /// In this stub a change only calls the empty OnIsBackstageViewOpenChanged, so no backstage
        /// view opens, unlike DevExpress, whose ribbon shows its backstage when this turns true.
        /// </summary>
        public static readonly DependencyProperty IsBackstageViewOpenProperty =
            DependencyProperty.Register("IsBackstageViewOpen", typeof(bool), typeof(RibbonControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((RibbonControl)d).OnIsBackstageViewOpenChanged((bool)e.OldValue)));

        /// <summary>The application menu; the project puts a BackstageViewControl here.</summary>
        public object ApplicationMenu
        {
            get { return GetValue(ApplicationMenuProperty); }
            set { SetValue(ApplicationMenuProperty, value); }
        }

        public bool IsBackstageViewOpen
        {
            get { return (bool)GetValue(IsBackstageViewOpenProperty); }
            set { SetValue(IsBackstageViewOpenProperty, value); }
        }

        // Template parts; null while no template is applied.
        protected FrameworkElement ApplicationButton { get; private set; }

        protected FrameworkElement HeaderBorder { get; private set; }

        protected FrameworkElement HeaderToolbarContainer { get; private set; }

        protected FrameworkElement FooterToolbarContainer { get; private set; }

        protected FrameworkElement MinimizationButton { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ApplicationButton = GetTemplateChild("PART_ApplicationButton") as FrameworkElement;
            HeaderBorder = GetTemplateChild("PART_HeaderBorder") as FrameworkElement;
            HeaderToolbarContainer = GetTemplateChild("PART_HeaderToolbarContainer") as FrameworkElement;
            FooterToolbarContainer = GetTemplateChild("PART_FooterToolbarContainer") as FrameworkElement;
            MinimizationButton = GetTemplateChild("PART_MinimizationButton") as FrameworkElement;
        }

        /// <summary>Called after IsBackstageViewOpen changed, with its previous value.</summary>
        protected virtual void OnIsBackstageViewOpenChanged(bool oldValue)
        {
        }
    }

    public class BackstageViewControl : Control
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(BackstageViewControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
    }

    /// <summary>A backstage tab: Content is its caption, ControlPane what it shows.</summary>
    public class BackstageTabItem : ContentControl
    {
        public static readonly DependencyProperty ControlPaneProperty =
            DependencyProperty.Register("ControlPane", typeof(object), typeof(BackstageTabItem));

        public object ControlPane
        {
            get { return GetValue(ControlPaneProperty); }
            set { SetValue(ControlPaneProperty, value); }
        }
    }
}
