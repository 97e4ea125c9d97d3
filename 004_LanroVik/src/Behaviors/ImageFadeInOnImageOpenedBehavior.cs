/*
 * Fades an Image in from fully transparent to fully opaque each time its picture finishes opening.
 * Attaching hides the image at once by setting its opacity to 0, and the ImageOpened handler then
 * builds a fresh storyboard holding one cubic-eased opacity animation, whose length comes from
 * DurationInMillisecond.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;

namespace LanroVik.Behaviors
{
    public class ImageFadeInOnImageOpenedBehavior : Behavior<Image>
    {
        #region DurationInMilliSecond
        /// <summary>
        /// Length of the fade in milliseconds, defaulting to 1000.0 so a behavior with no setting
        /// fades over one second.
        /// </summary>
        public static readonly DependencyProperty DurationInMillisecondProperty =
            DependencyProperty.Register("DurationInMillisecond", typeof(double), typeof(ImageFadeInOnImageOpenedBehavior),
            new PropertyMetadata(1000.0, null));

        public double DurationInMillisecond
        {
            get { return (double)GetValue(DurationInMillisecondProperty); }
            set { SetValue(DurationInMillisecondProperty, (double)value); }
        }
        #endregion

        /// <summary>
        /// Kept so that a second ImageOpened can stop the fade still running before a new one
        /// starts.
        /// </summary>
        private Storyboard storyboard;        

        protected override void OnAttached()
        {
            base.OnAttached();            
            // The image must start hidden, or it would show at full opacity until ImageOpened
            // fires and then jump to 0 when the animation begins from 0.0.
            this.AssociatedObject.Opacity = 0;
            this.AssociatedObject.ImageOpened += new EventHandler<RoutedEventArgs>(AssociatedObject_ImageOpened);

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // A new delegate on the same instance method compares equal to the one added in
            // OnAttached, so this removes that subscription.
            this.AssociatedObject.ImageOpened -= new EventHandler<RoutedEventArgs>(AssociatedObject_ImageOpened);
        }      

        private void AssociatedObject_ImageOpened(object sender, RoutedEventArgs e)
        {
            // If the image opens again, for example after a new source, the old storyboard is
            // stopped and replaced, so the fade always restarts from 0 instead of two animations
            // running on the same property.
            if (storyboard == null)
            {
                storyboard = new Storyboard();
            }
            else
            {
                storyboard.Stop();
                storyboard = new Storyboard();
            }
            this.storyboard.Children.Add(CreateAnimation(this.AssociatedObject, Image.OpacityProperty, 0.0, 1.0, DurationInMillisecond, EasingMode.EaseIn));
            this.storyboard.Begin();
        }

        /// <summary>
        /// Builds a from/to DoubleAnimation aimed at prop on obj; the parameter named value is the
        /// end value, and HoldEnd keeps that end value after the animation finishes, so the image
        /// stays at opacity 1.0.
        /// </summary>
        private static DoubleAnimation CreateAnimation(DependencyObject obj, DependencyProperty prop, double from, double value, double milliseconds, EasingMode easing = EasingMode.EaseIn)
        {
            CubicEase ease = new CubicEase() { EasingMode = easing };

            DoubleAnimation animation = new DoubleAnimation()
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(milliseconds)),
                From = from,
                To = Convert.ToDouble(value),                
                FillBehavior = FillBehavior.HoldEnd,
                EasingFunction = ease
            };

            Storyboard.SetTarget(animation, obj);
            Storyboard.SetTargetProperty(animation, new PropertyPath(prop));
            return animation;
        }


    }
}
