/*
 * A toast that hosts itself in its own Popup, slides down into view, stays for a set time and
 * slides back up. Show opens the popup, starts the slide-in and arms a one-shot timer; when that
 * fires on a timer thread, Hide moves the slide-out onto the UI dispatcher, and the slide-out's
 * Completed handler closes the popup. ForceHide takes the same exit early. Both storyboards
 * animate the Y offset of one shared TranslateTransform.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Threading;
using System.Windows.Controls.Primitives;
using LanroVik.Core;

namespace LanroVik.Controls
{
    public class TBToast : Control
    {
        /// <summary>
        /// Used both as the control height and as the hidden offset, so Y runs between -50, one
        /// full height up, and 0.
        /// </summary>
        private const double ToastHeight = 50;

        #region construct function
        public TBToast()
        {
            DefaultStyleKey = typeof(TBToast);
            FontSize = 20;
            p = new Popup();
            p.Child = this;
            timer = new Timer(timer_Tick);
            // Not hit-testable, so touches reach the content beneath the toast.
            IsHitTestVisible = false;

            Height = ToastHeight;
        }
        #endregion
        #region property

        public static readonly DependencyProperty MessageProperty
                = DependencyProperty.Register("Message", typeof(object), typeof(TBToast), null);

        public object Message
        {
            get { return GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// 显示时间，毫秒单位；大于0
        /// </summary>
        public int DisplayTimeInMillsecond
        {
            get { return showTime; }
            // Rejects zero and negative values by throwing; for example 0 throws, while 2000 keeps
            // the toast up for two seconds on the next Show.
            set
            {
                if (value <= 0)
                {
                    throw new Exception("TBToast set DisplayTimeInMillsecond < 0 exception.");
                }

                if (value != showTime)
                {
                    showTime = value;
                }
            }
        }
        #endregion

        #region storyboard

        /// <summary>
        /// Each instance builds its storyboards only once. They animate the transform, and
        /// close the popup, of that instance.
        /// </summary>
        private bool isdisplayInSbRunning = false;

        private Storyboard displayInSb;

        /// <summary>
        /// Builds the slide-in once, Y from -50 to 0 over 700 ms with ease-out, then begins it on
        /// every call.
        /// </summary>
        private void DisplayInStoryboard()
        {
            if (displayInSb == null)
            {
                displayInSb = new Storyboard();

                DoubleAnimation animation = new DoubleAnimation();
                animation.Duration = TimeSpan.FromMilliseconds(700);
                animation.From = -1 * ToastHeight;
                animation.To = 0;
                animation.EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseOut };

                // Any other transform is replaced so the animation has a TranslateTransform to
                // target; the slide-out later finds and reuses this same instance.
                if (RenderTransform == null || RenderTransform.GetType() != typeof(TranslateTransform))
                {
                    RenderTransform = new TranslateTransform();
                }
                TranslateTransform translationTransform = RenderTransform as TranslateTransform;


                displayInSb.Children.Add(animation);

                Storyboard.SetTarget(animation, translationTransform);
                Storyboard.SetTargetProperty(animation, new PropertyPath(TranslateTransform.YProperty));

                displayInSb.Completed += (sender, e) =>
                {
                    isdisplayInSbRunning = false;
                };
            }

            if (isdisplayInSbRunning)
            {
                displayInSb.Pause();
            }
            // Pausing a running slide-out keeps its Completed handler from closing the popup while
            // the toast slides back in.
            if (isdisplayOutSbRunning)
            {
                displayOutSb.Pause();
            }
            displayInSb.Begin();
        }

        private bool isdisplayOutSbRunning = false;
        private Storyboard displayOutSb;

        /// <summary>
        /// Slide-out moves Y from 0 to -50 over 500 ms with ease-in.
        /// </summary>
        private void DisplayOutStoryboard()
        {
            if (displayOutSb == null)
            {
                displayOutSb = new Storyboard();
                DoubleAnimation animation = new DoubleAnimation();
                animation.Duration = TimeSpan.FromMilliseconds(500);
                animation.From = 0;
                animation.To = -1 * ToastHeight;
                animation.EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseIn };

                if (RenderTransform == null || RenderTransform.GetType() != typeof(TranslateTransform))
                {
                    RenderTransform = new TranslateTransform();
                }
                TranslateTransform translationTransform = RenderTransform as TranslateTransform;


                displayOutSb.Children.Add(animation);

                Storyboard.SetTarget(animation, translationTransform);
                Storyboard.SetTargetProperty(animation, new PropertyPath(TranslateTransform.YProperty));

                displayOutSb.Completed += (sender, e) =>
                {
                    // The popup is closed only after the toast has slid out of view.
                    p.IsOpen = false;
                    isdisplayOutSbRunning = false;
                };
            }
            displayOutSb.Begin();

            isdisplayOutSbRunning = true;
        }
        #endregion

        #region public function to popup a toast control
        public int showTime = 3500;
        private Popup p;
        private readonly Timer timer;

        private void StartTimer()
        {
            if (timer != null)
            {
                // Due time is the display time and the period is -1, so the callback fires once
                // and does not repeat.
                timer.Change(TimeSpan.FromMilliseconds(DisplayTimeInMillsecond), TimeSpan.FromMilliseconds(-1));
            }
        }

        private void PauseTimer()
        {
            if (timer != null)
            {
                // A due time of -1 disables the timer.
                timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, which is why Hide dispatches its work to the UI thread.
        /// </summary>
        private void timer_Tick(object state)
        {
            Hide();
            PauseTimer();
        }

        public void Show()
        {
            p.IsOpen = true;
            DisplayInStoryboard();
            StartTimer();
        }

        /// <summary>
        /// BeginInvoke queues the slide-out, so even a call made on the UI thread returns before
        /// the animation starts.
        /// </summary>
        private void Hide()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                DisplayOutStoryboard();
            });
        }

        public void ForceHide()
        {
            // Does nothing when the popup is already closed.
            if (p.IsOpen)
            {
                Hide();
                PauseTimer();
            }
        }
        #endregion
    }
}
