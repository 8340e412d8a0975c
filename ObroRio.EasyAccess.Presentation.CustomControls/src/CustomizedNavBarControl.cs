/*
 * Lets the NavBarControl's selected item be bound in both directions. When SelectedItem changes,
 * OnPropertyChanged copies it into BindableSelectedItem. When BindableSelectedItem is set, the
 * control searches every group for the item whose DataContext is that object and selects it by
 * index within its group.
 */
namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    #region Using Directives

    using System.Windows;

    using DevExpress.Xpf.NavBar;

    #endregion

    public class CustomizedNavBarControl : NavBarControl
    {
        public static readonly DependencyProperty BindableSelectedItemProperty =
            DependencyProperty.Register(
            "BindableSelectedItem",
            typeof(object),
            typeof(CustomizedNavBarControl), 
            new PropertyMetadata((null), OnBindableSelectedItemChanged));

        private static void OnBindableSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var navBarControl = d as NavBarControl;
            if (navBarControl == null)
                return;
        
            // The search runs groups in order and items within each group, and it stops at the
            // first match. When no item matches, the current selection stays as it is.
            foreach (NavBarGroup navBarGroup in navBarControl.Groups)
            {
                foreach (NavBarItem navBarItem in navBarGroup.Items)
                {
                    // Both operands are typed object, so this is a reference comparison: the bound
                    // value must be the same instance as the item's DataContext.
                    if (navBarItem.DataContext == e.NewValue)
                    {
                        navBarGroup.SelectedItemIndex = navBarGroup.Items.IndexOf(navBarItem);
                        return;
                    }
                }
            }
        }

        public object BindableSelectedItem
        {
            get
            {
                return GetValue(BindableSelectedItemProperty);
            }

            set 
            {
                SetValue(BindableSelectedItemProperty, value);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Writing BindableSelectedItem here re-enters OnBindableSelectedItemChanged, which
            // selects the same item again by index.
            if (e.Property == NavBarControl.SelectedItemProperty)
                BindableSelectedItem = e.NewValue;
        }
    }
}
