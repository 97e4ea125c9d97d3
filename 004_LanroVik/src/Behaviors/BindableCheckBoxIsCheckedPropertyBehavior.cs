using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace LanroVik.Behaviors
{
    //默认模式下，第三状态是不会更新的，所以才要强制更新
    //第三态:"indeterminate"或"TwoState"等于false也被截获，其它状态不截获
    //两态:"indeterminate"为false但TwoState等于true也被截获，其它状态不截获
    public class BindableCheckBoxIsCheckedPropertyBehavior : Behavior<CheckBox>
    {
        ~BindableCheckBoxIsCheckedPropertyBehavior()
        {
        }

        /// <summary>
        /// Bindable mirror of the CheckBox's IsChecked. null stands for the indeterminate state.
        /// </summary>
        public bool? IsCheckedForBinding
        {
            get { return (bool?)GetValue(IsCheckedForBindingProperty); }
            set { SetValue(IsCheckedForBindingProperty, value); }
        }

        public static readonly DependencyProperty IsCheckedForBindingProperty =
        DependencyProperty.Register(
         "IsCheckedForBinding",
          typeof(bool?),
         typeof(BindableCheckBoxIsCheckedPropertyBehavior),
         new PropertyMetadata(null, OnIsCheckedForBindingPropertyChanged));

        private static void OnIsCheckedForBindingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var target = sender as BindableCheckBoxIsCheckedPropertyBehavior;

            // the value of Nullable<T> instances. 
            //Two Nullable<T> objects are equal if:
            //Both objects have a Value property of null.
            //Both objects' Value properties are equal. To determine whether the 
            //Value properties are equal, this method calls the Equals method
            //of the underlying type, T.

            //先取出3态的值
            bool? isChecked = target.AssociatedObject.IsChecked;
            bool? newIschecked = e.NewValue as bool?;
            // Both the value and HasValue are compared, because GetValueOrDefault alone would
            // treat null and false as equal. Writing only on a real difference stops the
            // write-back loop.
            if ((isChecked.GetValueOrDefault() != newIschecked.GetValueOrDefault())
                || (isChecked.HasValue != newIschecked.HasValue))
            {

                // Setting IsChecked raises Checked, Unchecked or Indeterminate. Their handlers
                // write the same value back here, and the callback then finds no difference.
                target.AssociatedObject.IsChecked = e.NewValue as bool?;
            }
        }

        /// <summary>
        /// Handle the event to associate the CheckBox.
        /// </summary>
        protected override void OnAttached()
        {
            // All three state events are handled, so the indeterminate state also flows back to
            // the binding.
            base.OnAttached();
            this.AssociatedObject.Checked += AssociatedObject_Checked;
            this.AssociatedObject.Unchecked += AssociatedObject_Unchecked;
            this.AssociatedObject.Indeterminate += AssociatedObject_Indeterminate;
        }

        /// <summary>
        /// Handle the event to detach from the CheckBox.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Checked -= AssociatedObject_Checked;
            this.AssociatedObject.Unchecked -= AssociatedObject_Unchecked;
            this.AssociatedObject.Indeterminate -= AssociatedObject_Indeterminate;
        }

        /// <summary>
        /// Set the IsCheckedForBinding to false
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_Unchecked(object sender, RoutedEventArgs e)
        {
            this.IsCheckedForBinding = false;
        }

        /// <summary>
        /// Set the IsCheckedForBinding to true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_Checked(object sender, RoutedEventArgs e)
        {
            this.IsCheckedForBinding = true;
        }

        //添加对第三态的支持
        void AssociatedObject_Indeterminate(object sender, RoutedEventArgs e)
        {
            this.IsCheckedForBinding = null;
        }
    }
}
