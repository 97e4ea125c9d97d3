/*
 * Fades a TBImage's picture in each time the control reports a successful download, and can fade a
 * background brush out at the same time. OnAttached subscribes to the download event and to
 * Loaded. On Loaded it starts watching ImageUrl, so a URL change pauses the storyboard held in the
 * storyboard field, halting the previous image's fade. Each download builds a fresh storyboard in
 * that field.
 */
using System;
using System.Linq;
using System.Windows.Interactivity;
using System.Windows;
using LanroVik.Controls;
using System.Windows.Media.Animation;
using LanroVik.Core;

namespace LanroVik.Behaviors
{
    public class TBImageFadeInOnImageDownloadedBehavior : Behavior<TBImage>
    {
        public static readonly DependencyProperty DurationInMillisecondProperty = DependencyProperty.Register("DurationInMillisecond", typeof(double), typeof(TBImageFadeInOnImageDownloadedBehavior), new PropertyMetadata(1000.0));


        public double DurationInMillisecond
        {
            get { return (double)GetValue(DurationInMillisecondProperty); }
            set { SetValue(DurationInMillisecondProperty, value); }
        }

        Storyboard storyboard;

        ~TBImageFadeInOnImageDownloadedBehavior()
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.ImageDownloadSuccessed += AssociatedObject_ImageDownloadSuccessed;
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }


        /// <summary>
        /// The ImageUrl watcher is created when the control loads rather than in OnAttached. Its
        /// handler pauses whichever storyboard is current when the URL changes.
        /// </summary>
        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            TBPropertyValueChangedNotify notify = TBPropertyValueChangedNotify.Create("ImageUrl",AssociatedObject);
            notify.PropertyValueChanged += AssociatedObject_ImageUrlPropertyValueChanged;
        }


        void AssociatedObject_ImageUrlPropertyValueChanged(DependencyObject d, PropertyValueChangedEventArgs e)
        {
            //当ImageUrl发生改变后，中止当前正在执行的所有动画,即停止上一次显示的动画
            if (storyboard != null)
            {
                storyboard.Pause();
            }
        }


        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ImageDownloadSuccessed -= AssociatedObject_ImageDownloadSuccessed;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        void AssociatedObject_ImageDownloadSuccessed(object sender, RoutedEventArgs e)
        {
            // The fade is skipped when the template's image part is absent. The background fade
            // additionally needs the border and background parts.
            if ((AssociatedObject != null) && (AssociatedObject.image != null))
            {
                // A new storyboard per download means Completed handlers added for earlier
                // downloads stay on the old storyboards.
                if (storyboard == null)
                {
                    storyboard = new Storyboard();
                }
                else
                {
                    //先Stop再New，防止分析报警
                    storyboard.Stop();
                    storyboard = new Storyboard();
                }
                //Image淡入
                storyboard.Children.Add(CreateOpacityAnimation(this.AssociatedObject.image, UIElement.OpacityProperty, 0, 1, DurationInMillisecond));
                // With ClearBackgroundOnImageOpened set, the background brush is placed on the
                // border and faded from 1 to 0 alongside the image fade. It is removed in
                // Completed, so the border ends with no background once the image is fully shown.
                if (AssociatedObject.ClearBackgroundOnImageOpened && AssociatedObject.border != null && AssociatedObject.background != null)
                {
                    AssociatedObject.border.Background = AssociatedObject.background;
                    DoubleAnimation opacityAnimation = CreateOpacityAnimation(AssociatedObject.border.Background, System.Windows.Media.Brush.OpacityProperty, 1, 0, DurationInMillisecond);
                    storyboard.Children.Add(opacityAnimation);
                    storyboard.Completed += (o, e0) =>
                    {
                        if (AssociatedObject.border != null)
                        {
                            AssociatedObject.border.Background = null;
                        }
                    };
                }
                storyboard.Begin();
            }
        }


        /// <summary>
        /// Builds a cubic-eased DoubleAnimation (ease-in by default) with HoldEnd, so the property
        /// stays at its end value. The target is set by object reference, which lets it animate a
        /// Brush as well as an element. Example: 0 to 1 over 1000 ms leaves the image at opacity 1.
        /// </summary>
        static private DoubleAnimation CreateOpacityAnimation(DependencyObject obj, DependencyProperty prop, double from, double value, double milliseconds, EasingMode easing = EasingMode.EaseIn)
        {
            CubicEase easeFunction = new CubicEase { EasingMode = easing };
            DoubleAnimation animation = new DoubleAnimation
            {
                Duration = new Duration(TimeSpan.FromMilliseconds(milliseconds)),
                From = from,
                To = Convert.ToDouble(value),
                FillBehavior = FillBehavior.HoldEnd,
                EasingFunction = easeFunction
            };

            Storyboard.SetTarget(animation, obj);
            Storyboard.SetTargetProperty(animation, new PropertyPath(prop));
            return animation;
        }
    }
}
