/*
 * Copies a Panorama's selected index into the bindable TargetIndex property, so anything bound to
 * TargetIndex can see which panorama item is showing. Data flows one way only: selection changes
 * write TargetIndex, but the property is registered with no change callback, so setting it never
 * moves the panorama.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class BindingPanoramaTargetIndexBehavior : Behavior<Panorama>
    {
        // Using a DependencyProperty as the backing store for TargetIndex.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TargetIndexProperty =
            DependencyProperty.Register("TargetIndex", typeof(int),
                                         typeof(BindingPanoramaTargetIndexBehavior),
                                         new PropertyMetadata(0, null));

        public int TargetIndex
        {
            get { return (int)GetValue(TargetIndexProperty); }
            set { SetValue(TargetIndexProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TargetIndex = this.AssociatedObject.SelectedIndex;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Removing the handler stops the behavior from writing into TargetIndex once it is
            // detached from the panorama.
            this.AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
        }
    }
}
