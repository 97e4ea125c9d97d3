/*
 * Helpers for inspecting the visual tree of templated controls. TryGetVisualStateGroup looks up a
 * named visual state group on a control's single template root. The two search extensions walk
 * descendants breadth-first on top of GetVisualChildren, and can apply templates first so that
 * templated parts exist before they are searched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;

namespace LanroVik.Controls
{
    internal static class VisualStates
    {
        /// <summary>
        /// Returns null when there is no single template root or no group matches; the name
        /// comparison is ordinal, so case must match exactly.
        /// </summary>
        public static VisualStateGroup TryGetVisualStateGroup(DependencyObject dependencyObject, string groupName)
        {
            FrameworkElement child = GetImplementationRoot(dependencyObject);
            if (null == child)
            {
                return null;
            }
            return VisualStateManager.GetVisualStateGroups(child).OfType<VisualStateGroup>().Where((VisualStateGroup group) => 
            {
                return 0 == string.CompareOrdinal(groupName, group.Name);
            }).FirstOrDefault();
        }

        public static FrameworkElement GetImplementationRoot(DependencyObject dependencyObject)
        {
            // A templated control is expected to have exactly one visual child, its template root;
            // zero or several children give null.
            if (1 != VisualTreeHelper.GetChildrenCount(dependencyObject))
            {
                return null;
            }
            return VisualTreeHelper.GetChild(dependencyObject, 0) as FrameworkElement;
        }

        /// <summary>
        /// Breadth-first search for the nearest descendant of type T. The parent itself is skipped
        /// even when it is a T, and null is returned if nothing matches. Children that are not
        /// FrameworkElements are not descended into.
        /// </summary>
        internal static T GetFirstLogicalChildByType<T>(this FrameworkElement parent, bool applyTemplates) where T : FrameworkElement
        {
            Queue<FrameworkElement> queue = new Queue<FrameworkElement>();
            queue.Enqueue(parent);
            while (queue.Count > 0)
            {
                FrameworkElement element = queue.Dequeue();
                Control control = element as Control;
                if (applyTemplates && (control != null))
                {
                    // The template is applied before the children are read, so its parts show up
                    // in GetVisualChildren.
                    control.ApplyTemplate();
                }
                if (element is T && (element != parent))
                {
                    return (T)element;
                }
                foreach (FrameworkElement element2 in (from d in GetVisualChildren(element) where d is FrameworkElement select d).Cast<FrameworkElement>())
                {
                    queue.Enqueue(element2);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Lazily yields the direct visual children in index order; the child count is read once,
        /// when enumeration starts.
        /// </summary>
        internal static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject parent)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int counter = 0; counter < childCount; counter++)
            {
                yield return VisualTreeHelper.GetChild(parent, counter);
            }
        }

        /// <summary>
        /// This is an iterator, so nothing runs, not even the parent's ApplyTemplate, until
        /// enumeration begins. It yields every FrameworkElement descendant of type T in
        /// breadth-first order, excluding the parent.
        /// </summary>
        internal static IEnumerable<T> GetLogicalChildrenByType<T>(this FrameworkElement parent, bool applyTemplates) where T: FrameworkElement
        {
            if (applyTemplates && (parent is Control))
            {
                ((Control)parent).ApplyTemplate();
            }
            Queue<FrameworkElement> logicalQueue = new Queue<FrameworkElement>((from d in parent.GetVisualChildren() where d is FrameworkElement select d).Cast<FrameworkElement>());
            while (logicalQueue.Count > 0)
            {
                FrameworkElement element = logicalQueue.Dequeue();
                if (applyTemplates && (element is Control))
                {
                    ((Control)element).ApplyTemplate();
                }
                if (element is T)
                {
                    yield return (T)element;
                }
                foreach (FrameworkElement element2 in (from d in element.GetVisualChildren() where d is FrameworkElement select d).Cast<FrameworkElement>())
                {
                    logicalQueue.Enqueue(element2);
                }
            }
        }
    }
}
