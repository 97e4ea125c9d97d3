/*
 * Sends the PasswordBox text to its bound source on every change. OnAttached caches the binding
 * expression of the Password property and subscribes to PasswordChanged. Each change calls
 * UpdateSource on that cached expression, and OnDetaching unsubscribes and drops it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using System.Windows.Data;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class UpdatePasswordPasswordBindingOnChangedBehavior : Behavior<PasswordBox>
    {
        private BindingExpression expression;

        protected override void OnAttached()
        {
            base.OnAttached();
            // The expression is read once here, so a binding set or replaced after attaching is
            // not followed.
            expression = ((PasswordBox)AssociatedObject).GetBindingExpression(PasswordBox.PasswordProperty);
            ((PasswordBox)AssociatedObject).PasswordChanged += AssociatedObject_PasswordChanged;
        }

        private void AssociatedObject_PasswordChanged(object sender, RoutedEventArgs e)
        {
            expression.UpdateSource();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            ((PasswordBox)AssociatedObject).PasswordChanged -= AssociatedObject_PasswordChanged;
            expression = null;
        }
    }

}
