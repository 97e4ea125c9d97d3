/*
 * Each click on the button fades a named element on the current phone page in or out over 500 ms.
 * When the button's Loaded event fires, the target is looked up by TargetName on the page held as
 * the root frame's content, and the result is cached. The click handler then builds a new
 * storyboard that animates the cached element's Opacity. A click before Loaded does nothing, and
 * so does a name that does not resolve to a FrameworkElement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Interactivity;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class ButtonClickControlFadeInAndFadeOutBehavior : Behavior<Button>
    {

        /// <summary>
        /// The name is read only once, in the Loaded handler, so changing it afterwards does not
        /// change which element fades.
        /// </summary>
        public string TargetName
        {
            get { return (string)GetValue(TargetNameProperty); }
            set { SetValue(TargetNameProperty, value); }
        }

        public static readonly DependencyProperty TargetNameProperty =
            DependencyProperty.Register("TargetName", typeof(string),
                typeof(ButtonClickControlFadeInAndFadeOutBehavior), new PropertyMetadata(null));

        protected override void OnAttached()
        {
            base.OnAttached();
            (AssociatedObject as FrameworkElement).Loaded += (s, e) =>
            {
                //获取父页面
                PhoneApplicationPage page = (Application.Current.RootVisual as PhoneApplicationFrame).Content as PhoneApplicationPage;
                if (page != null)
                {
                    TargetFrameworkElement = page.FindName(TargetName) as FrameworkElement;
                }
            };
            AssociatedObject.Click += AssociatedObject_Click;
        }
        /// <summary>
        /// This stays null until Loaded runs, and stays null if the page lookup finds nothing; the
        /// click handler checks for that and then does nothing.
        /// </summary>
        FrameworkElement TargetFrameworkElement;
        void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            if (TargetFrameworkElement != null)
            {
                DoubleAnimation FadeChangeAni = null;
                Storyboard SbFadeChange = new Storyboard();
                SbFadeChange.Stop();
                // Only an opacity of exactly 0 counts as hidden. Any other value, for example 0.4,
                // makes the animation start at 1 and fade to 0.
                if (TargetFrameworkElement.Opacity == 0)
                {
                    FadeChangeAni = this.FadeDoubleAnimation(500, 0, 1);
                }
                else
                {
                    FadeChangeAni = this.FadeDoubleAnimation(500, 1, 0);
                }

                SbFadeChange.Children.Add(FadeChangeAni);
                Storyboard.SetTarget(FadeChangeAni, TargetFrameworkElement);
                Storyboard.SetTargetProperty(FadeChangeAni, new PropertyPath(UIElement.OpacityProperty));
                SbFadeChange.Begin();
            }
        }



        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Click -= AssociatedObject_Click;
        }

        DoubleAnimation FadeDoubleAnimation(double duration, double fromValue, double toValue)
        {
            DoubleAnimation FadeAni = new DoubleAnimation();
            FadeAni.Duration = TimeSpan.FromMilliseconds(duration);
            FadeAni.From = fromValue;
            FadeAni.To = toValue;
            return FadeAni;
        }
    }
}
