/*
 * Moves keyboard focus from a TextBox to another named control when Enter is pressed. When the
 * TextBox loads, the behavior walks up the parent chain, looks up NextControlName there and caches
 * the control it finds. If nothing is cached when Enter is pressed, it searches the page currently
 * shown in the root phone frame instead. Handlers are added in OnAttached and removed in
 * OnDetaching.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace LanroVik.Behaviors
{
    public class TextBoxMoveFocusToNextOnEnterPressedBehavior: Behavior<TextBox>
    {
        /// <summary>
        /// A dependency property, so the target name can be set or bound in XAML; with the default
        /// null, both Loaded and KeyDown do nothing.
        /// </summary>
        public static readonly DependencyProperty NextControlNameProperty = DependencyProperty.Register("NextControlName", typeof(string), typeof(TextBoxMoveFocusToNextOnEnterPressedBehavior), new PropertyMetadata(null, OnNextControlNameChanged));

        /// <summary>
        /// The cached target, filled by the Loaded lookup or the page fallback in KeyDown; null
        /// means neither has found a Control yet.
        /// </summary>
        private Control nextControl;
        public string NextControlName
        {
            get { return (string)GetValue(NextControlNameProperty); }
            set { SetValue(NextControlNameProperty, value); }
        }
        private static void OnNextControlNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += AssociatedObject_KeyDown;
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(NextControlName))
            {
                var parent = AssociatedObject.Parent as FrameworkElement;
                // The loop moves up before it tests, so the direct parent is never picked; it
                // stops at the first UserControl above it or at the top element, and becomes null
                // if a parent is not a FrameworkElement.
                while (parent != null && parent.Parent != null)
                {
                    parent = parent.Parent as FrameworkElement;
                    if (parent != null && parent is UserControl)
                    {
                        break;
                    }
                }
                if (parent != null)
                {
                    var next = parent.FindName(NextControlName);
                    if (next != null && next is Control)
                    {
                        nextControl = next as Control;
                        return;
                    }

                }
            }
            // Reached when the name is empty or the lookup found no Control, so KeyDown will try
            // the page-wide search.
            nextControl = null;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }
        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && !string.IsNullOrEmpty(NextControlName)){
                // The page search runs only while nothing is cached, and its result is kept only
                // if it is a Control, so a missing name is searched again on every Enter.
                if (nextControl == null)
                {
                    var page = (Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame).Content as Microsoft.Phone.Controls.PhoneApplicationPage;
                    if (page != null)
                    {
                        var next = page.FindName(NextControlName);
                        if (next != null && next is Control)
                        {
                            nextControl = next as Control;
                        }
                    }
                }
                if(nextControl != null)
                {
                    nextControl.Focus();
                }
            }
        }
    }
}
