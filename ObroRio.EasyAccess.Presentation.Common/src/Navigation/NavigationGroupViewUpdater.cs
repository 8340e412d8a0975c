/*
 * Keeps a group navigation item's Name equal to the Name of its first visible child, or empty when
 * no child is visible. The public entry point wraps the item in a private observer. The observer
 * subscribes to the Children collection and to each child's PropertyChanged, computes the name
 * once and returns it. After that, each IsVisible change on a subscribed child recomputes the
 * name. The observer is not stored anywhere, so it stays reachable only through these event
 * subscriptions.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation
{
    public static class NavigationGroupViewUpdater
    {
        /// <summary>
        /// Throws ArgumentNullException for a null item. The returned string is the name set on the
        /// item at call time; for example, children B (hidden) and C (visible) give "C".
        /// </summary>
        public static string BindNavigationGroupCommandVisibility(NavigationItemViewModel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            var itemObserver = new NavigationItemVisibilityObserver(item);

            return itemObserver.UpdateGroupViewVisibility();
        }

        private class NavigationItemVisibilityObserver
        {
            public NavigationItemViewModel Item { get; set; }

            /// <summary>
            /// Subscribes only when Children is non-null. Children present at construction are
            /// hooked here, and later ones are hooked through the CollectionChanged handler.
            /// </summary>
            public NavigationItemVisibilityObserver(NavigationItemViewModel item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                this.Item = item;

                if (item.Children != null)
                {
                    item.Children.CollectionChanged += this.ChildrenOnCollectionChanged;

                    foreach (NavigationItemViewModel child in item.Children)
                    {
                        child.PropertyChanged += this.ChildOnPropertyChanged;
                    }
                }
            }

            /// <summary>
            /// The order of Children decides which visible child wins. When Children is null, Name
            /// is left unchanged and returned as is.
            /// </summary>
            public string UpdateGroupViewVisibility()
            {
                if (this.Item.Children != null)
                {
                    // İsmi Children'da görünen ilk eleman değişecek.
                    this.Item.Name = this.Item.Children.Where(c => c.IsVisible).Select(c => c.Name).FirstOrDefault() ?? string.Empty;
                }

                return this.Item.Name;
            }

            /// <summary>
            /// Moves the IsVisible subscription from removed children to added ones; Move and
            /// Replace arrive with both lists and are handled the same way. A Reset carries no item
            /// lists, so it changes no subscriptions. Collection changes do not recompute the name
            /// themselves; only a child's IsVisible change does.
            /// </summary>
            private void ChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (e.Action != NotifyCollectionChangedAction.Reset) // Reset'te item gözükmüyor!
                {
                    if (e.OldItems != null)
                    {
                        foreach (NavigationItemViewModel vm in e.OldItems)
                        {
                            vm.PropertyChanged -= this.ChildOnPropertyChanged;
                        }
                    }

                    if (e.NewItems != null)
                    {
                        foreach (NavigationItemViewModel vm in e.NewItems)
                        {
                            vm.PropertyChanged += this.ChildOnPropertyChanged;
                        }
                    }
                }
            }

            /// <summary>
            /// Other property changes, including Name, are ignored.
            /// </summary>
            private void ChildOnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(NavigationItemViewModel.IsVisible))
                {
                    UpdateGroupViewVisibility();
                }
            }
        }
    }
}
