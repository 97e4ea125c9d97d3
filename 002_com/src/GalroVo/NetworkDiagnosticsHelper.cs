/*
 * Shows a small on-screen overlay with the size of the latest network transfer, the running total
 * and the current network type. Transfer sizes arrive through UpdateInfo, which raises
 * UpdateDataSizeEvent. Start attaches a handler that passes those sizes to UpdateDataSizeUsage and
 * a network-change handler that feeds UpdateNetworkType; both updates are marshalled onto the UI
 * dispatcher. All state is static, so Start must run before updates can reach the text blocks.
 * Stop closes the popup and drops every data-size handler at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Threading;
using System.Windows.Media.Animation;
using com.norvalia.communication;
using com.norvalia.belrivia;
using com.norvalia.common;
namespace GalroVo
{
    /// <summary>
    /// Carries one transfer's size in the unit that Tools.DataSizeToStr formats.
    /// </summary>
    public class DataSizeEventArgs : EventArgs
    {
        public double DataSize_CurrentTime = 0;
    }

    public static class NetworkDiagnosticsHelper
    {
        /// <summary>
        /// Running sum of every size passed to UpdateDataSizeUsage. Stop does not reset it, so it
        /// keeps growing across restarts of the overlay.
        /// </summary>
        public static double TotalDataSize = 0;

        private static EventHandler UpdateDataSize;
        public static event EventHandler UpdateDataSizeEvent
        {
            add
            {
                // Lock-free subscribe. It builds the combined delegate from a snapshot and stores
                // it only if the field still holds that snapshot; otherwise it retries with the
                // value another thread wrote. For example, if thread A reads H1 while thread B
                // stores H2, A's CompareExchange returns H2, the loop repeats, and A combines with
                // H2, so B's handler is kept.
                EventHandler handler = UpdateDataSize;
                EventHandler comparandHandler;
                do
                {
                    comparandHandler = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(comparandHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref UpdateDataSize, value2, comparandHandler);
                }
                while (handler != comparandHandler);
            }
            remove
            {
                // Same compare-and-swap retry as add, but using Delegate.Remove.
                EventHandler handler = UpdateDataSize;
                EventHandler comparandHandler;
                do
                {
                    comparandHandler = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(comparandHandler, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref UpdateDataSize, value2, comparandHandler);
                }
                while (handler != comparandHandler);
            }
        }

        /// <summary>
        /// Entry point for code that reports transfers. It does nothing when no handler is
        /// attached, which is the state after Stop.
        /// </summary>
        public static void UpdateInfo(DataSizeEventArgs e)
        {
            if (UpdateDataSize != null)
            {
                UpdateDataSize(null, e);
            }
        }

        #region popup

        private static Popup popup;
        private static TextBlock currentDataSizeBlock;
        private static TextBlock totalDataSizeBlock;
        private static TextBlock networkTypeBlock;
        
        private static void ShowPopup()
        {
            popup = new Popup();
            // The font is two points below the theme's small size, and the colours come from theme
            // resources, so the overlay follows the phone theme.
            double fontSize =
                (double)Application.Current.Resources["PhoneFontSizeSmall"] - 2;
            Brush textColor =
                (Brush)Application.Current.Resources["PhoneForegroundBrush"];

            StackPanel networkBandwidthDash =
                new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Background = (Brush)Application.Current.Resources["PhoneSemitransparentBrush"],
                };

            currentDataSizeBlock = new TextBlock { Text = "---", FontSize = fontSize, Foreground = textColor };
            totalDataSizeBlock = new TextBlock { Text = "", FontSize = fontSize, Foreground = textColor, Margin = new Thickness(5, 0, 0, 0) };

            // populate network bandwidth panel
            networkBandwidthDash.Children.Add(new TextBlock { Text = "DataSize: ", FontSize = fontSize, Foreground = textColor });
            networkBandwidthDash.Children.Add(currentDataSizeBlock);
            networkBandwidthDash.Children.Add(totalDataSizeBlock);

            // populate networkStatus panel
            networkTypeBlock = new TextBlock { Text = "---", FontSize = fontSize, Foreground = new SolidColorBrush(Colors.Green), Margin = new Thickness(5, 0, 0, 0) };
            networkBandwidthDash.Children.Add(networkTypeBlock);
           
            // layout
            networkBandwidthDash.RenderTransform = new CompositeTransform() { Rotation = 90, TranslateX = 480, TranslateY = 120, CenterX = 0, CenterY = 0 };
            popup.Child = networkBandwidthDash;
            popup.IsOpen = true;
        }

        private static void HidePopup()
        {
            if (popup != null)
            {
                popup.IsOpen = false;
            }
            // Clearing the reference lets the next Start build a new popup; the text blocks stay
            // referenced until ShowPopup replaces them.
            popup = null;
        }
        #endregion

        #region update dash
        public static void UpdateDataSizeUsage(double curDataSize)
        {
            // Dispatched so the text blocks are changed on the UI thread. TotalDataSize is only
            // changed inside this dispatched action, which serialises the additions.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    
                    TotalDataSize += curDataSize;
                    currentDataSizeBlock.Text = Tools.DataSizeToStr(curDataSize);
                    totalDataSizeBlock.Text = Tools.DataSizeToStr(TotalDataSize);
                    LogMgr.fatal("-----------This Time Data Size:" + Tools.DataSizeToStr(curDataSize));
                    LogMgr.fatal("-----------Total Data Size:" + Tools.DataSizeToStr(TotalDataSize));
                });
        }

        public static void UpdateNetworkType(NetworkType networkType)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    networkTypeBlock.Text = networkType.ToString();
                });
        }
        #endregion

        public static void Start()
        {
            ShowPopup();
            // Both handlers are attached on each Start. Stop clears the data-size handlers by
            // nulling the field.
            UpdateDataSizeEvent += (o, e) =>
                {
                    DataSizeEventArgs args = e as DataSizeEventArgs;
                    if (args != null)
                    {
                        UpdateDataSizeUsage(args.DataSize_CurrentTime);
                    }

                };
            NetworkHelper.GetInstance().NetworkChangeSyncEvent += (o, e) =>
                {
                    NetworkEventArgs args = e;
                    if (args != null)
                    {
                        UpdateNetworkType(e.ChangedNetworkType);
                    }
                };
        }
        public static void Stop()
        {
            HidePopup();
            // Nulling the whole delegate removes every subscriber, including any that were added
            // outside Start.
            UpdateDataSize = null;
        }

    }
}
