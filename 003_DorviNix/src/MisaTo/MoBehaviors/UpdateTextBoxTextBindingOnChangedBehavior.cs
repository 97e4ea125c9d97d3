/*
 * Makes a TextBox push its Text binding to the source on every keystroke. On attach it caches the
 * Text binding expression and subscribes to TextChanged, and each change calls UpdateSource on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace DorviNix.MisaTo.MoBehaviors
{

    public class UpdateTextBoxTextBindingOnChangedBehavior : Behavior<TextBox>
    {
        private BindingExpression expression;

        protected override void OnAttached()
        {
            base.OnAttached();

            // The expression is cached once, so a binding set on the TextBox after attaching is
            // not picked up.
            expression = AssociatedObject.GetBindingExpression(TextBox.TextProperty);
            AssociatedObject.TextChanged += OnTextChanged;
        }
        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.TextChanged -= OnTextChanged;
            expression = null;
        }

        private void OnTextChanged(object sender, System.EventArgs args)
        {
            expression.UpdateSource();
        }
    }
}
