using System;
using System.Windows;
using System.Windows.Media;

namespace LanroVik.Controls
{
    public static class TBUIExtention
    {
        /// <summary>
        /// Runs the action at once when called on the UI thread, otherwise queues it there.
        /// </summary>
        public static void ExecuteOnUI(Action action)
        {
            System.Windows.Threading.Dispatcher dispatcher = Deployment.Current.Dispatcher;
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Throws when parent has no child at index.
        /// </summary>
        public static DependencyObject GetVisualChild(DependencyObject parent, int index)
        {
            return VisualTreeHelper.GetChild(parent, index);
        }

        /// <summary>
        /// Depth-first search below parent for the element with this Name; null when there is none.
        /// </summary>
        public static FrameworkElement FindVisualChild(DependencyObject parent, string name)
        {
            foreach (DependencyObject child in parent.GetVisualChildren())
            {
                FrameworkElement element = child as FrameworkElement;
                if (element != null && element.Name == name)
                {
                    return element;
                }
                FrameworkElement found = FindVisualChild(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
