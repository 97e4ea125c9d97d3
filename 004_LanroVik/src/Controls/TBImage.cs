/*
 * The constructor builds the content as a Border wrapping an Image. Setting a non-null ImageUrl
 * clears the current picture and calls DownloadImage. That method copies Background onto the
 * border, marks the download as running, raises ImageDownloadBegin and starts a new
 * TBQueueDownloadImageProxy. The proxy's success or timeout handler then finishes the download.
 * The success handler sets the picture, may remove the placeholder, and raises
 * ImageDownloadSuccessed. The timeout handler raises ImageDownloadFailed. currentImageProxy holds
 * the most recently started proxy, so a stale success cannot replace a newer picture.
 * TestVisibility reuses the list helper GetVisibleItems for this single control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanroVik.Core;
using UIExtensionMethods;

namespace LanroVik.Controls
{
    /// <summary>
    /// Image whose picture is downloaded from ImageUrl through TBQueueDownloadImageProxy. The
    /// control's Background shows behind it as a placeholder until the picture arrives.
    /// </summary>
    public class TBImage : UserControl
    {
        /// <summary>
        /// Setting ImageUrl to null does nothing, so the current picture and any running download
        /// are left as they are.
        /// </summary>
        public static readonly DependencyProperty ImageUrlProperty =
            DependencyProperty.Register("ImageUrl", typeof(string), typeof(TBImage), new PropertyMetadata(null, OnImageUrlPropertyChanged));
        /// <summary>
        /// Defaults to true, so the placeholder is removed after a successful download unless this
        /// is turned off.
        /// </summary>
        public static readonly DependencyProperty ClearBackgroundOnImageOpenedProperty =
            DependencyProperty.Register("ClearBackgroundOnImageOpened", typeof(bool), typeof(TBImage), new PropertyMetadata(true));

        /// <summary>
        /// As in TBImageButton, only a non-null URL starts a download; the picture and the success
        /// flag are cleared first.
        /// </summary>
        private static void OnImageUrlPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            TBImage target = theTarget as TBImage;
            if (theDependencyPropertyChangedEventArgs.NewValue != null)
            {
                target.Source = null;
                // This reset must come before DownloadImage, whose guard would otherwise skip
                // loading the new URL after an earlier success.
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
        /// When true, the placeholder is taken away once the picture arrives.
        /// </summary>
        public bool ClearBackgroundOnImageOpened
        {
            get { return (bool)GetValue(ClearBackgroundOnImageOpenedProperty); }
            set { SetValue(ClearBackgroundOnImageOpenedProperty, value); }
        }

        /// <summary>
        /// The image and border are created in the constructor, so Source can always reach image.
        /// </summary>
        public Image image { get; private set; }

        public Border border { get; private set; }

        /// <summary>
        /// The placeholder brush of the current download.
        /// </summary>
        public Brush background { get; private set; }

        public ImageSource Source
        {
            get { return image.Source; }
            set { image.Source = value; }
        }

        public bool DownloadImageSuccessed { get; private set; }

        public bool ImageDownloading { get; private set; }

        public event RoutedEventHandler ImageDownloadBegin;
        public event RoutedEventHandler ImageDownloadSuccessed;
        public event RoutedEventHandler ImageDownloadFailed;

        public TBImage()
        {
            image = new Image();
            border = new Border();
            border.Child = image;
            Content = border;
        }

        private TBQueueDownloadImageProxy currentImageProxy;

        private void DownloadImage()
        {
            // After a success, further calls do nothing until a new URL resets the flag.
            if (!DownloadImageSuccessed)
            {
                // Background is read only here, so later changes to Background reach the border
                // only when the next download starts.
                background = Background;
                border.Background = background;
                ImageDownloading = true;
                if (ImageDownloadBegin != null)
                {
                    ImageDownloadBegin(this, new RoutedEventArgs());
                }
                TBQueueDownloadImageProxy tBQueueDownloadImageProxy = new TBQueueDownloadImageProxy();
                // The proxy is recorded before it starts, so its success handler can tell whether
                // it is still the newest download.
                currentImageProxy = tBQueueDownloadImageProxy;
                tBQueueDownloadImageProxy.DownloadImageSuccessed += imageProxy_DownloadImageSuccessed;
                tBQueueDownloadImageProxy.DownloadImageTimeOut += imageProxy_DownloadImageTimeOut;
                tBQueueDownloadImageProxy.QueueGetImageWithUrl(ImageUrl);
            }
        }

        /// <summary>
        /// Each handler detaches itself on its first call, so a given proxy triggers it at most
        /// once.
        /// </summary>
        void imageProxy_DownloadImageSuccessed(object sender, TBQueueDownloadImageProxyEventArgs e)
        {
            (sender as TBQueueDownloadImageProxy).DownloadImageSuccessed -= imageProxy_DownloadImageSuccessed;
            // Only the most recently started download may set the picture.
            if (!ReferenceEquals(sender, currentImageProxy))
            {
                return;
            }
            Source = e.ImageSource;
            DownloadImageSuccessed = true;
            ImageDownloading = false;
            if (ClearBackgroundOnImageOpened)
            {
                // Only a success removes the placeholder; after a timeout, the Background stays
                // visible behind the empty image.
                border.Background = null;
            }
            if (ImageDownloadSuccessed != null)
            {
                ImageDownloadSuccessed(this, new RoutedEventArgs());
            }
        }

        void imageProxy_DownloadImageTimeOut(object sender, TBQueueDownloadImageProxyTimeOutEventArgs e)
        {
            (sender as TBQueueDownloadImageProxy).DownloadImageTimeOut -= imageProxy_DownloadImageTimeOut;
            // DownloadImageSuccessed stays false and the picture is unchanged, so setting a
            // different non-null ImageUrl starts another attempt.
            ImageDownloading = false;
            if (ImageDownloadFailed != null)
            {
                ImageDownloadFailed(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// True when any part of the image lies inside container along the orientation.
        /// </summary>
        public bool TestVisibility(FrameworkElement container, Orientation orientation)
        {
            List<TBImage> visibleItems;
            List<TBImage> completeVisibleItems;
            List<TBImage> partVisibleItems;
            // The one-element array means visibleItems can hold at most this control; the complete
            // and partial lists are not used.
            new TBImage[] { this }.GetVisibleItems(container, orientation, out visibleItems, out completeVisibleItems, out partVisibleItems);
            // For example, with a vertical container 800 tall and this image at Y 780 with height
            // 100, the start 780 is below 800 and the end 880 is above 0, so the image counts as
            // partly visible and this returns true.
            return visibleItems.Count > 0;
        }
    }
}
