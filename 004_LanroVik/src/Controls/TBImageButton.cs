/*
 * Provides a button that shows an image loaded from a URL through a queued download proxy, with a
 * delayed pressed state for touch. Setting ImageUrl clears the current image and starts a
 * download. Only the proxy started last may set ImageSource, so a slow older download cannot
 * overwrite a newer one. A manipulation sets a timer for the Pressed state; any movement or the
 * pointer leaving the button before the delay ends stops that state from showing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using LanroVik.Core;
using Microsoft.Phone.Controls;

namespace LanroVik.Controls
{
    /// <summary>
    /// These are the two states the code switches between; the control template is expected to
    /// define them.
    /// </summary>
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    public class TBImageButton : ButtonBase
    {
        public static readonly DependencyProperty ImageStrecthProperty =
            DependencyProperty.Register("ImageStrecth", typeof(Stretch), typeof(TBImageButton), null);
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(TBImageButton), null);
        /// <summary>
        /// DarkOpacity defaults to 0.3; it, DarkColor and PlaceholderColor are only stored here for
        /// the template to bind to.
        /// </summary>
        public static readonly DependencyProperty DarkOpacityProperty =
            DependencyProperty.Register("DarkOpacity", typeof(double), typeof(TBImageButton), new PropertyMetadata(0.3));
        public static readonly DependencyProperty DarkColorProperty =
            DependencyProperty.Register("DarkColor", typeof(Brush), typeof(TBImageButton), null);
        public static readonly DependencyProperty PlaceholderColorProperty =
            DependencyProperty.Register("PlaceholderColor", typeof(Brush), typeof(TBImageButton), null);

        public static readonly DependencyProperty ImageUrlProperty =
            DependencyProperty.Register("ImageUrl", typeof(string), typeof(TBImageButton), new PropertyMetadata(null, OnImageUrlPropertyChanged));
        /// <summary>
        /// A null new URL leaves the current image and flag as they are. Any other value clears the
        /// image and resets the flag, so DownloadImage is sure to start.
        /// </summary>
        private static void OnImageUrlPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            TBImageButton target = theTarget as TBImageButton;
            if (theDependencyPropertyChangedEventArgs.NewValue != null)
            {
                target.ImageSource = null;
                target.DownloadImageSuccessed = false;
                target.DownloadImage();
            }
        }
        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        /// <summary>
        /// Set to true only by the success handler of the current proxy, and reset to false when
        /// ImageUrl changes.
        /// </summary>
        public bool DownloadImageSuccessed
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the latest proxy; each DownloadImage call replaces it, so results from earlier
        /// proxies are ignored.
        /// </summary>
        private TBQueueDownloadImageProxy currentImageProxy;

        /// <summary>
        /// Does nothing once a download has succeeded. After a timeout the flag is still false, so
        /// calling this again starts a new attempt.
        /// </summary>
        public void DownloadImage()
        {
            if (!DownloadImageSuccessed)
            {
                TBQueueDownloadImageProxy tBQueueDownloadImageProxy = new TBQueueDownloadImageProxy();
                currentImageProxy = tBQueueDownloadImageProxy;
                tBQueueDownloadImageProxy.DownloadImageSuccessed += new EventHandler<TBQueueDownloadImageProxyEventArgs>(imageProxy_DownloadImageSuccessed);
                tBQueueDownloadImageProxy.DownloadImageTimeOut += new EventHandler<TBQueueDownloadImageProxyTimeOutEventArgs>(imageProxy_DownloadImageTimeOut);
                tBQueueDownloadImageProxy.QueueGetImageWithUrl(this.ImageUrl, com.norvalia.datacache.DataCacheType.BOTH, null);
            }
        }

        /// <summary>
        /// A timeout only unsubscribes; ImageSource stays null and DownloadImageSuccessed stays
        /// false.
        /// </summary>
        void imageProxy_DownloadImageTimeOut(object sender, TBQueueDownloadImageProxyTimeOutEventArgs e)
        {
            (sender as TBQueueDownloadImageProxy).DownloadImageTimeOut -= new EventHandler<TBQueueDownloadImageProxyTimeOutEventArgs>(imageProxy_DownloadImageTimeOut);
        }
        /// <summary>
        /// The handler unsubscribes before the stale check, so even an ignored proxy drops its
        /// reference to this button.
        /// </summary>
        void imageProxy_DownloadImageSuccessed(object sender, TBQueueDownloadImageProxyEventArgs e)
        {
            (sender as TBQueueDownloadImageProxy).DownloadImageSuccessed -= new EventHandler<TBQueueDownloadImageProxyEventArgs>(imageProxy_DownloadImageSuccessed);
            // Only the most recently started download may set the picture.
            if (!ReferenceEquals(sender, currentImageProxy))
            {
                return;
            }
            ImageSource = e.ImageSource;
            DownloadImageSuccessed = true;
        }
        public Brush PlaceholderColor
        {
            get { return (Brush)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }
        public double DarkOpacity
        {
            get { return (double)GetValue(DarkOpacityProperty); }
            set { SetValue(DarkOpacityProperty, value); }
        }
        public Brush DarkColor
        {
            get { return (Brush)GetValue(DarkColorProperty); }
            set { SetValue(DarkColorProperty, value); }
        }

        public Stretch ImageStrecth
        {
            get { return (Stretch)GetValue(ImageStrecthProperty); }
            set { SetValue(ImageStrecthProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public TBImageButton()
        {
            // DefaultStyleKey makes the control use the default style registered for
            // TBImageButton.
            this.DefaultStyleKey = typeof(TBImageButton);
        }

        /// <summary>
        /// isSingleTap is set to false by any ManipulationDelta, which stops the delayed Pressed
        /// state from showing.
        /// </summary>
        private bool isSingleTap = true;

        /// <summary>
        /// The lambda is created once and reused, so CancelPerform receives the same delegate
        /// reference that the earlier Perform was given.
        /// </summary>
        private Action myAction;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// 手势事件作用于按钮时
        /// </summary>
        /// <param name="e"></param>
        protected override void OnManipulationStarted(ManipulationStartedEventArgs e)
        {
            base.OnManipulationStarted(e);

            // Both flags are reset at the start of each gesture so the outcome of the last gesture
            // does not carry over.
            isSingleTap = true;
            isTapEnded = false;

            if (myAction == null)
            {
                myAction = () =>
                {
                    if (isSingleTap && !isTapEnded)
                    {
                        VisualStateManager.GoToState(this, "Pressed", false);
                    }
                };
            }
            // Any pending call from an earlier start is cancelled before the new one is scheduled
            // with a delay of 60.
            TBDelayExecuter.CancelPerform(myAction);
            TBDelayExecuter.Perform(myAction, 60);
        }

        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            base.OnManipulationDelta(e);
            // Any movement during the manipulation means the gesture is not treated as a tap.
            isSingleTap = false;
        }

        /// <summary>
        /// isTapEnded becomes true when the pointer leaves, which stops a pending Pressed state
        /// from showing.
        /// </summary>
        private bool isTapEnded = false;
        /// <summary>
        /// 手势时指针离开元素范围后
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving returns the button to Normal at once, even if Pressed was already shown.
            VisualStateManager.GoToState(this, "Normal", false);
            isTapEnded = true;
        }
    }
}
