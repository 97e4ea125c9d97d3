/*
 * Keeps a Pivot's SelectedIndex and the bindable int property PivotSelectedIndex in step both
 * ways. Setting the property pushes the value into the attached Pivot, and each selection change
 * in the Pivot writes its index back into the property, so a two-way binding sees swipes as well
 * as code changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;

/**
 * 实现Pivot SelectedIndex属性绑定
 * 采用依赖属性来建立绑定
 */
namespace LanroVik.Behaviors
{
    public class BindablePivotSelectedIndexPropertyBehavior : Behavior<Pivot>
    {
        // Using a DependencyProperty as the backing store for PivotSelectedIndex.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PivotSelectedIndexProperty =
            DependencyProperty.Register("PivotSelectedIndex", typeof(int), typeof(BindablePivotSelectedIndexPropertyBehavior), new PropertyMetadata(0, OnPivotSelectedIndexPropertyChanged));

        public int PivotSelectedIndex
        {
            get { return (int)GetValue(PivotSelectedIndexProperty); }
            set { SetValue(PivotSelectedIndexProperty, value); }
        }

        private static void OnPivotSelectedIndexPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var pivotSelectedIndexPropertyBehavior = sender as BindablePivotSelectedIndexPropertyBehavior;
            // Writing only when the index differs skips re-setting the Pivot when the change came
            // from its own SelectionChanged handler echoing the same index back.
            if (pivotSelectedIndexPropertyBehavior.AssociatedObject.SelectedIndex != (int)e.NewValue)
            {
                pivotSelectedIndexPropertyBehavior.AssociatedObject.SelectedIndex = (int)e.NewValue;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // Selection changes made in the Pivot itself reach the bound source only through this
            // handler.
            this.AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
         }

        void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           this.PivotSelectedIndex = this.AssociatedObject.SelectedIndex;
        }


        protected override void OnDetaching()
        {
            base.OnDetaching();
            // After this the detached behavior no longer receives the Pivot's selection changes.
            this.AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }
    }
}
