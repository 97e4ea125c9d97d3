using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanroVik.Controls;

namespace UIExtensionMethods
{
    /// <summary>
    /// Visual-tree helpers for lists and their templates.
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Every descendant of type T, breadth first; parent itself is not included.
        /// </summary>
        public static IEnumerable<T> GetVisualDescendents<T>(this FrameworkElement parent, bool applyTemplates) where T : FrameworkElement
        {
            return parent.GetLogicalChildrenByType<T>(applyTemplates);
        }

        /// <summary>
        /// The index-th descendant of type T, or null when there are fewer.
        /// </summary>
        public static T FindSimpleVisualChild<T>(this FrameworkElement parent, int index = 0) where T : FrameworkElement
        {
            return parent.GetLogicalChildrenByType<T>(false).ElementAtOrDefault(index);
        }

        /// <summary>
        /// Throws when the element has no child at index.
        /// </summary>
        public static FrameworkElement GetVisualChild(this FrameworkElement parent, int index)
        {
            return VisualTreeHelper.GetChild(parent, index) as FrameworkElement;
        }

        /// <summary>
        /// A group declared on the element itself, matched by exact name; null when there is none.
        /// </summary>
        public static VisualStateGroup GetVisualStateGroup(this FrameworkElement root, string groupName)
        {
            return VisualStateManager.GetVisualStateGroups(root).OfType<VisualStateGroup>().FirstOrDefault(group => group.Name == groupName);
        }

        /// <summary>
        /// Sorts the items by where they sit inside container along the orientation: wholly inside
        /// (completeVisibleItems), cut by an edge (partVisibleItems), or outside. visibleItems holds
        /// the first two kinds, in the items' order.
        /// </summary>
        public static void GetVisibleItems<T>(this IEnumerable<T> items, FrameworkElement container, Orientation orientation, out List<T> visibleItems, out List<T> completeVisibleItems, out List<T> partVisibleItems) where T : FrameworkElement
        {
            visibleItems = new List<T>();
            completeVisibleItems = new List<T>();
            partVisibleItems = new List<T>();
            double extent = orientation == Orientation.Vertical ? container.ActualHeight : container.ActualWidth;
            foreach (T item in items)
            {
                Point position = item.TransformToVisual(container).Transform(new Point(0, 0));
                double start = orientation == Orientation.Vertical ? position.Y : position.X;
                double end = start + (orientation == Orientation.Vertical ? item.ActualHeight : item.ActualWidth);
                if (start >= 0 && end <= extent)
                {
                    completeVisibleItems.Add(item);
                    visibleItems.Add(item);
                }
                else if (start < extent && end > 0)
                {
                    partVisibleItems.Add(item);
                    visibleItems.Add(item);
                }
            }
        }
    }
}
