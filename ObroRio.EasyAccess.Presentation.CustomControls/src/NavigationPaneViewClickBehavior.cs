/*
 * Attaches to a DevExpress NavigationPaneView so that, while the view is collapsed, clicking a nav
 * bar item selects that item and runs its command. The click handler is added in OnAttached and
 * removed in OnDetaching, so a detached behavior no longer reacts to clicks.
 */
using System.Windows;
using System.Windows.Interactivity;
using DevExpress.Xpf.NavBar;

namespace ObroRio.EasyAccess.Presentation.CustomControls
{
    public class NavigationPaneViewClickBehavior : Behavior<NavigationPaneView>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Click += ViewOnClick;
        }

        private void ViewOnClick(object sender, RoutedEventArgs e)
        {
            // Clicks on an expanded view are ignored by this handler.
            if (((NavigationPaneView)sender).IsExpanded == false)
            {
                NavigationPaneView view = sender as NavigationPaneView;
                // Only clicks whose original source is a NavBarItemControl holding a NavBarItem as
                // content go further.
                NavBarItemControl selectedItemControl = e.OriginalSource as NavBarItemControl;
                if (selectedItemControl != null)
                {
                    NavBarItem item = selectedItemControl.Content as NavBarItem;
                    if (view != null && item != null)
                    {
                        view.SelectItem(item);

                        // Runs the item's command when one is bound.
                        if (item.Command != null)
                            item.Command.Execute(item.CommandParameter);
                    }
                }
            }
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Click -= ViewOnClick;

            base.OnDetaching();
        }
    }
}
