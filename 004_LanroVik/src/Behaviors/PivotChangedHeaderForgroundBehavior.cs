/*
 * Recolors Pivot headers on each selection change. The header of the newly selected PivotItem gets
 * HighlightHeaderBrush as its DataContext, and every other PivotItem header gets DimHeaderBrush.
 * Only headers that are FrameworkElements are touched, so a plain string header is skipped, and
 * the brush shows only if the header's own bindings read from its DataContext. The brushes default
 * to black and gray.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using System.Windows.Media;

/**
 * 用于Pivot头部标题的变色渐变
 */
namespace LanroVik.Behaviors
{
    public class PivotChangedHeaderForgroundBehavior : Behavior<Pivot>
    {
        /// <summary>
        /// This default black brush is one instance created at registration and used by every
        /// behavior that does not set its own.
        /// </summary>
        public static readonly DependencyProperty HighlightHeaderBrushProperty =
            DependencyProperty.Register("HighlightHeaderBrush", typeof(Brush), typeof(PivotChangedHeaderForgroundBehavior), new PropertyMetadata(new SolidColorBrush(Colors.Black), OnHighlightHeaderBrushPropertyChanged));

        public Brush HighlightHeaderBrush
        {
            get { return (Brush)GetValue(HighlightHeaderBrushProperty); }
            set { SetValue(HighlightHeaderBrushProperty, value); }
        }

        /// <summary>
        /// The callback is empty, so a new brush is not applied at once; headers pick it up at the
        /// next selection change.
        /// </summary>
        private static void OnHighlightHeaderBrushPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
        }


        public static readonly DependencyProperty DimHeaderBrushProperty =
            DependencyProperty.Register("DimHeaderBrush", typeof(Brush), typeof(PivotChangedHeaderForgroundBehavior), new PropertyMetadata(new SolidColorBrush(Colors.Gray), OnDimHeaderBrushPropertyChanged));

        public Brush DimHeaderBrush
        {
            get { return (Brush)GetValue(DimHeaderBrushProperty); }
            set { SetValue(DimHeaderBrushProperty, value); }
        }

        private static void OnDimHeaderBrushPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
        }


        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.SelectionChanged -= new SelectionChangedEventHandler(AssociatedObject_SelectionChanged);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.SelectionChanged += new SelectionChangedEventHandler(AssociatedObject_SelectionChanged);
        }

        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item counts as selected; when nothing was added, ai stays null
            // and the loop below dims every header.
            PivotItem ai = e.AddedItems.Count > 0 ? e.AddedItems[0] as PivotItem : null;

            if (ai != null && ai.Header != null)
            {
                FrameworkElement fe2 = ai.Header as FrameworkElement;
                if (fe2 != null)
                {
                    // Setting the brush as DataContext lets a header whose Foreground is bound to
                    // its DataContext take on the highlight color.
                    fe2.DataContext = this.HighlightHeaderBrush;
                }
            }

            ItemCollection items = this.AssociatedObject.Items;
            // Items compared by reference with ai, so the selected item is the one skipped here.
            foreach (object item in items)
            {
                // The is PivotItem test skips items that are plain data objects rather than
                // PivotItem containers, so those headers are never recolored.
                if (item != ai && item != null && item is PivotItem)
                {
                    PivotItem pi = item as PivotItem;

                    if (pi != null && pi.Header != null)
                    {
                        FrameworkElement fe = pi.Header as FrameworkElement;
                        if(fe != null)
                        {
                           fe.DataContext = this.DimHeaderBrush;
                        }
                    }
                }
            }
        }
    }
}
