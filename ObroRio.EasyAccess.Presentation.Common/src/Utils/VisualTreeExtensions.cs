/*
 * Walks the WPF visual tree through VisualTreeHelper. One extension climbs from an element to its
 * nearest ancestor of a given type. The other lazily yields every descendant of a type. Neither
 * includes the starting element itself.
 */
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.Common.Utils
{
    public static class VisualTreeExtensions
    {
        public static T GetParent<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            if (parent == null)
            {
                return null;
            }
            else
                if (parent is T)
            {
                return (T)parent;
            }

            // Recurses on the parent, so the search keeps climbing until a match is found or the
            // root returns null.
            return parent.GetParent<T>();
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(element, i);

                    if (child is T)
                    {
                        yield return (T)child;
                    }

                    // Each child's descendants are yielded right after the child, so the order is
                    // depth-first pre-order. A matching element's own matching descendants are
                    // returned as well.
                    foreach (T childOfChild in child.FindVisualChildren<T>())
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
