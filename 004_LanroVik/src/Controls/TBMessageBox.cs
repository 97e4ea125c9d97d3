/*
 * Shows one shared two-button dialog in a 480x800 Popup, with a short X-rotation animation in and
 * out. ShowMessageBox opens the popup only when it is closed, queues the text and button setup on
 * the dispatcher, stores the callback and starts the in-animation. A button click records index 0
 * (left) or 1 (right) and calls Hide. Hide's out-animation closes the popup and only then invokes
 * the callback with that index. Because the popup stays open during the out-animation,
 * ShowMessageBox calls made in that window are ignored.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using LanroVik.Core;

namespace LanroVik.Controls
{
    public class TBMessageBox : Control
    {
        //显示打开动画StoryBoard
        static Storyboard displayInSb;
        //显示关闭动画StoryBoard
        static Storyboard displayOutSb;
        //回调句柄
        Action<int> callback = null;

        //整个消息的弹出层
        Popup p = null;

        //待等待弹出layer的信息MessageBox
        readonly static TBMessageBox messageBox = new TBMessageBox();

        //两个按钮
        Button leftButton = null;
        Button rightButton = null;

        TextBlock titleTextBlock = null;
        TextBlock contentTextBlock = null;

        //是否正在显示
        public static bool IsOpen
        {
            get
            {
                return messageBox.p.IsOpen;
            }
        }

        //用户选择了button index
        int selectedIndex = -1;

        /// <summary>
        /// Private, so the static messageBox is the only instance; it is the child of its own
        /// popup.
        /// </summary>
        private TBMessageBox()
        {
            DefaultStyleKey = typeof(TBMessageBox);
            p = new Popup();
            p.Width = 480;
            p.Height = 800;
            p.Child = this;
        }

        //打开动画效果
        void DisplayInStoryboard()
        {
            if (displayInSb == null)
            {
                displayInSb = new Storyboard();

                //旋转动画效果
                DoubleAnimation da = new DoubleAnimation
                {
                    Duration = TimeSpan.FromMilliseconds(100),
                    From = -5,
                    To = 0,
                    EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseOut }
                };
                Projection = new PlaneProjection();

                displayInSb.Children.Add(da);

                Storyboard.SetTarget(da, Projection);
                Storyboard.SetTargetProperty(da, new PropertyPath(PlaneProjection.RotationXProperty));
            }
            
            displayInSb.Begin();
        }

        //关闭动画效果
        void DisplayOutStoryboard()
        {
            if (displayOutSb == null)
            {
                displayOutSb = new Storyboard();

                DoubleAnimation da = new DoubleAnimation
                {
                    Duration = TimeSpan.FromMilliseconds(100),
                    From = 0,
                    To = -5,
                    EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseIn }
                };

                displayOutSb.Children.Add(da);

                Storyboard.SetTarget(da, Projection);
                Storyboard.SetTargetProperty(da, new PropertyPath(PlaneProjection.RotationXProperty));

                //消失的动画效果完成之前，将选择的index放在callback中，这样避免在执行消失动画期间，当前页面所依赖的数据被用户cancel而请求了网络导致的错乱。
                displayOutSb.Completed += (sender, e) =>
                    {
                        p.IsOpen = false;
                        if (callback != null && selectedIndex != -1)
                        {
                            callback(selectedIndex);
                        }
                    };
            }
            displayOutSb.Begin();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            leftButton = GetTemplateChild("leftButton") as Button;
            rightButton = GetTemplateChild("rightButton") as Button;
            titleTextBlock = GetTemplateChild("titleTextBlock") as TextBlock;
            contentTextBlock = GetTemplateChild("contentTextBlock") as TextBlock;

            // The template must supply all four named parts, or the control throws here.
            if (leftButton == null || rightButton == null || titleTextBlock == null || contentTextBlock == null)
            {
                throw new Exception("TBMessageBox.OnApplyTemplate() cannot find left button/right button/titleTextBlock/contentTextBlock");
            }

            leftButton.Click += new RoutedEventHandler(leftButton_Click);
            rightButton.Click += new RoutedEventHandler(rightButton_Click);
        }

        void rightButton_Click(object sender, RoutedEventArgs e)
        {
            selectedIndex = 1;
            Hide();
        }

        void leftButton_Click(object sender, RoutedEventArgs e)
        {
            selectedIndex = 0;
            Hide();
        }

        /// <summary>
        /// Short form: sets the title and fixed labels for both buttons and leaves contentTextBlock
        /// as it was.
        /// </summary>
        public static void ShowMessageBox(string title, Action<int> callback)
        {
            if (!messageBox.p.IsOpen)
            {
                messageBox.selectedIndex = -1;

                messageBox.p.IsOpen = true;
                // Template parts are only assigned in OnApplyTemplate, so they are filled in
                // through a queued dispatcher call after the popup has been opened rather than
                // right away.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    messageBox.titleTextBlock.Text = title;

                    messageBox.leftButton.Content = "确定";
                    messageBox.leftButton.Visibility = Visibility.Visible;

                    messageBox.rightButton.Content = "取消";
                    messageBox.rightButton.Visibility = Visibility.Visible;
                });

                messageBox.callback = callback;
                messageBox.DisplayInStoryboard();
            }
        }

        /// <summary>
        /// A null or empty button text collapses that button, allowing one-button dialogs; the
        /// callback can then only receive the visible button's index.
        /// </summary>
        public static void ShowMessageBox(string title, string content, string leftButtonText, string rightButtonText, Action<int> callback)
        {
            if (!messageBox.p.IsOpen)
            {
                messageBox.selectedIndex = -1;

                messageBox.p.IsOpen = true;
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    messageBox.titleTextBlock.Text = title;
                    messageBox.contentTextBlock.Text = content;

                    if (!string.IsNullOrEmpty(leftButtonText))
                    {
                        messageBox.leftButton.Content = leftButtonText;
                        messageBox.leftButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        messageBox.leftButton.Visibility = Visibility.Collapsed;
                    }

                    if (!string.IsNullOrEmpty(rightButtonText))
                    {
                        messageBox.rightButton.Content = rightButtonText;
                        messageBox.rightButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        messageBox.rightButton.Visibility = Visibility.Collapsed;
                    }
                });

                messageBox.callback = callback;
                messageBox.DisplayInStoryboard();
            }
        }

        //弹出消失动画
        internal static void Hide()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                messageBox.DisplayOutStoryboard();
            });
        }
    }
}
