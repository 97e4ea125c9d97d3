/*
 * Gives any FrameworkElement with the attached TouchEffectEnabled set to true a pressed-in 3D
 * tilt. On ManipulationStarted the element captures the mouse, and a delayed touch-down is
 * scheduled that tilts a new PlaneProjection toward the touch point and pushes it back along Z. A
 * ManipulationDelta before the delay cancels that tilt. The first of ManipulationCompleted,
 * MouseLeave or, for buttons, IsPressed turning false releases capture and animates back to rest.
 * The gesture flags and the pending action are static, so every element with the effect shares one
 * gesture state.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using LanroVik.Core;
using System.Windows.Input;

namespace LanroVik.Animation
{
    public class TBTouchEffect : DependencyObject
    {
        /// <summary>
        /// Defaults to false; each change runs the callback below, which attaches or detaches the
        /// handlers.
        /// </summary>
        public readonly static DependencyProperty TouchEffectEnabledProperty = DependencyProperty.RegisterAttached("TouchEffectEnabled" //property name
        , typeof(bool)
        , typeof(TBTouchEffect)
        , new PropertyMetadata(false, TouchEffectEnabled_DependencyPropertyChangedCallback));

        /// <summary>
        /// Base tilt in degrees. The touch-down math scales it by at most 0.5 * 0.8 and then
        /// doubles it, so for a touch inside the element the tilts stay within about ±12.2.
        /// </summary>
        private const double maxRotationAngle = 15.0;
        /// <summary>
        /// Seconds for each storyboard and animation; the touch-down math also adds or subtracts
        /// this same 0.1 to the angles.
        /// </summary>
        private const double animationDuration = 0.1;

        public static bool GetTouchEffectEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(TouchEffectEnabledProperty);
        }

        public static void SetTouchEffectEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(TouchEffectEnabledProperty, value);
        }

        /// <summary>
        /// Acts only on a change between true and false. Turning off removes the handlers and lifts
        /// TiltEffect suppression. Turning on adds the handlers and suppresses TiltEffect on the
        /// element. Targets that are not a FrameworkElement are ignored.
        /// </summary>
        static void TouchEffectEnabled_DependencyPropertyChangedCallback(DependencyObject dobj, DependencyPropertyChangedEventArgs ea)
        {
            FrameworkElement element = dobj as FrameworkElement;
            if (element != null)
            {
                if ((bool)ea.OldValue == true && (bool)ea.NewValue == false)
                {
                    element.ManipulationCompleted -= new EventHandler<ManipulationCompletedEventArgs>(effectElement_ManipulationCompleted);
                    element.MouseLeave -= new MouseEventHandler(effectElement_MouseLeave);
                    element.ManipulationStarted -= new EventHandler<ManipulationStartedEventArgs>(effectElement_ManipulationStarted);
                    element.ManipulationDelta -= new EventHandler<ManipulationDeltaEventArgs>(effectElement_ManipulationDelta);
                    
                    TiltEffect.SetSuppressTilt(element, false);
                }
                else if ((bool)ea.OldValue == false && (bool)ea.NewValue == true)
                {
                    element.ManipulationCompleted += new EventHandler<ManipulationCompletedEventArgs>(effectElement_ManipulationCompleted);
                    element.MouseLeave += new MouseEventHandler(effectElement_MouseLeave);

                    // For ButtonBase elements IsPressed is also watched, so the button becoming
                    // unpressed counts as a release.
                    if(element is ButtonBase)//IsPressed跟踪手势姿态
                    {
                        TBPropertyValueChangedNotify buttonPropertyNotify = TBPropertyValueChangedNotify.Create("IsPressed",element);
                        buttonPropertyNotify.PropertyValueChanged += new PropertyValueChangedHandle(effectElement_PropertyValueChanged);
                    }
                    
                    element.ManipulationStarted += new EventHandler<ManipulationStartedEventArgs>(effectElement_ManipulationStarted);
                    element.ManipulationDelta += new EventHandler<ManipulationDeltaEventArgs>(effectElement_ManipulationDelta);

                    TiltEffect.SetSuppressTilt(element, true);
                }
            }
        }

        /// <summary>
        /// Button release path: only when IsPressed becomes false and the gesture has not ended
        /// does it release capture, animate back and set isTapEnded, so the other release handlers
        /// then skip.
        /// </summary>
        static void effectElement_PropertyValueChanged(DependencyObject d,PropertyValueChangedEventArgs e)
        {
            if((bool)e.NewValue == false && !isTapEnded)
            {
                FrameworkElement element = d as FrameworkElement;
                if (d != null)
                {
                    element.ReleaseMouseCapture();

                    beginTouchUpAnimation(element);

                    isTapEnded = true;
                }
            }
        }


        /// <summary>
        /// The isTapEnded guard makes this a no-op if MouseLeave or the IsPressed watcher already
        /// ended the gesture.
        /// </summary>
        static void effectElement_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (!isTapEnded)
            {
                FrameworkElement element = sender as FrameworkElement;
                element.ReleaseMouseCapture();

                beginTouchUpAnimation(element);

                isTapEnded = true;
            }
        }

        /// <summary>
        /// Movement stops the pending delayed touch-down from running; a tilt already shown stays
        /// until a release handler runs.
        /// </summary>
        static void effectElement_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            isSingleTap = false;
        }

        static void effectElement_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!isTapEnded)
            {
                FrameworkElement element = sender as FrameworkElement;
                element.ReleaseMouseCapture();

                beginTouchUpAnimation(element);

                isTapEnded = true;
            }
        }

        static bool isSingleTap = true;

        /// <summary>
        /// Set by whichever release handler runs first and reset at each ManipulationStarted, so
        /// only one touch-up runs per gesture.
        /// </summary>
        static bool isTapEnded = false;

        /// <summary>
        /// The scheduled touch-down, kept so the next gesture can cancel it before scheduling its
        /// own.
        /// </summary>
        static Action myAction;
        
        static void effectElement_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
           
            e.ManipulationContainer = element;
            // The origin is treated as a position inside the element: beginTouchDownAnimation
            // divides it by the element's width and height.
            Point origin = e.ManipulationOrigin;

            // Each release handler calls ReleaseMouseCapture to undo this.
            element.CaptureMouse();

            isSingleTap = true;
            isTapEnded = false;
            if (myAction != null)
            {
                TBDelayExecuter.CancelPerform(myAction);
            }
            // The flags are checked when the action runs, not when it is created. Movement or a
            // release during the delay therefore suppresses the tilt, and a tap shorter than the
            // delay shows none.
            myAction = () =>
            {
                if (isSingleTap && !isTapEnded)
                {
                    beginTouchDownAnimation(element, origin);
                }
            };

            // Delays by 60 in TBDelayExecuter's units, giving ManipulationDelta or a release the
            // chance to act first.
            TBDelayExecuter.Perform(myAction, 60);   
        }

        static void beginTouchDownAnimation(FrameworkElement element, Point touchPositon)
        {
            if (element != null)
            {
                EasingFunctionBase easing = new SineEase { EasingMode = EasingMode.EaseInOut };

                double elementActualWidth;
                double elementActualHeight;
                // An unset Width is NaN, so the laid-out ActualWidth is used instead; Height is
                // handled the same way below.
                if (double.IsNaN(element.Width))
                {
                    elementActualWidth = element.ActualWidth;
                }
                else
                {
                    elementActualWidth = element.Width;
                }

                if (double.IsNaN(element.Height))
                {
                    elementActualHeight = element.ActualHeight;
                }
                else
                {
                    elementActualHeight = element.Height;
                }

                // A non-positive size skips the effect and avoids dividing by zero.
                if (elementActualWidth > 0 && elementActualHeight > 0)
                {
                    // Ratios run from 0 at the top/left edge to 1 at the bottom/right; the 0.5
                    // tests below pick the half that was touched.
                    double touchPositionFromOriginYRatio = touchPositon.Y / elementActualHeight;
                    double touchPositionFromOriginXRatio = touchPositon.X / elementActualWidth;

                    // calculate desired angles for effect
                    double xAngle = maxRotationAngle;
                    double yAngle = maxRotationAngle;

                    // Example: a 200x100 element touched at (50,25) gives a Y ratio of 0.25, so
                    // xAngle = 15 * (0.25 - 0.5) * 0.8 - 0.1 = -3.1. Its X ratio of 0.25 gives
                    // yAngle = 15 * 0.25 * 0.8 + 0.1 = 3.1, and doubling yields -6.2 and 6.2. A
                    // touch at the exact centre takes both else branches, giving 0.1 and -0.1,
                    // doubled to 0.2 and -0.2.
                    if (touchPositionFromOriginYRatio < 0.5)
                    {
                        // we are falling backwards.
                        xAngle = xAngle * (touchPositionFromOriginYRatio - 0.5) * 0.8 - animationDuration;
                    }
                    else
                    {
                        xAngle = xAngle * (touchPositionFromOriginYRatio - 0.5) * 0.8 + animationDuration;
                    }

                    if (touchPositionFromOriginXRatio < 0.5)
                    {
                        yAngle = yAngle * (0.5 - touchPositionFromOriginXRatio) * 0.8 + animationDuration;
                    }
                    else
                    {
                        yAngle = yAngle * (0.5 - touchPositionFromOriginXRatio) * 0.8 - animationDuration;
                    }

                    //强调效果
                    xAngle *= 2;
                    yAngle *= 2;
                    double zOffset = -50;

                    // This replaces any projection the element already had; the touch-up animation
                    // later sets Projection to null.
                    PlaneProjection project = new PlaneProjection();

                    element.Projection = project;

                    project.CenterOfRotationZ = 0;

                    // All three animations share duration, easing and target, so rotation and
                    // depth move together.
                    Storyboard touchDownStoryboard = new Storyboard();
                    touchDownStoryboard.Duration = TimeSpan.FromSeconds(animationDuration);

                    DoubleAnimation downAnimation1 = new DoubleAnimation()
                    {
                        To = xAngle,
                        Duration = TimeSpan.FromSeconds(animationDuration),
                        EasingFunction = easing
                    };
                    Storyboard.SetTarget(downAnimation1, project);
                    Storyboard.SetTargetProperty(downAnimation1, new PropertyPath("RotationX"));

                    DoubleAnimation downAnimation2 = new DoubleAnimation()
                    {
                        To = yAngle,
                        Duration = TimeSpan.FromSeconds(animationDuration),
                        EasingFunction = easing
                    };
                    Storyboard.SetTarget(downAnimation2, project);
                    Storyboard.SetTargetProperty(downAnimation2, new PropertyPath("RotationY"));

                    DoubleAnimation downAnimation3 = new DoubleAnimation()
                    {
                        To = zOffset,
                        Duration = TimeSpan.FromSeconds(animationDuration),
                        EasingFunction = easing
                    };
                    Storyboard.SetTarget(downAnimation3, project);
                    Storyboard.SetTargetProperty(downAnimation3, new PropertyPath("GlobalOffsetZ"));

                    touchDownStoryboard.Children.Add(downAnimation1);
                    touchDownStoryboard.Children.Add(downAnimation2);
                    touchDownStoryboard.Children.Add(downAnimation3);

                    touchDownStoryboard.Begin();
                }
            }
        }

        /// <summary>
        /// Animates the element's PlaneProjection rotations and Z offset back to 0, then clears
        /// Projection. Without a PlaneProjection, e.g. when the delayed touch-down never ran, it
        /// does nothing.
        /// </summary>
        static void beginTouchUpAnimation(FrameworkElement element)
        {
            if (element != null)
            {
                PlaneProjection project = element.Projection as PlaneProjection;

                if (project != null)
                {
                    EasingFunctionBase easing = new SineEase { EasingMode = EasingMode.EaseInOut };

                    Storyboard touchUpStoryboard = new Storyboard();
                    //统一时间，不同的角度
                    touchUpStoryboard.Duration = TimeSpan.FromSeconds(animationDuration);

                    // No From is set, so each animation starts at the current value, including a
                    // touch-down still running.
                    DoubleAnimation upAnimation1 = new DoubleAnimation()
                    {
                        To = 0,
                        Duration = TimeSpan.FromSeconds(animationDuration),
                        EasingFunction = easing
                    };
                    Storyboard.SetTarget(upAnimation1, project);
                    Storyboard.SetTargetProperty(upAnimation1, new PropertyPath("RotationX"));

                    DoubleAnimation upAnimation2 = new DoubleAnimation()
                    {
                        To = 0,
                        Duration = TimeSpan.FromSeconds(animationDuration),
                        EasingFunction = easing
                    };
                    Storyboard.SetTarget(upAnimation2, project);
                    Storyboard.SetTargetProperty(upAnimation2, new PropertyPath("RotationY"));

                    DoubleAnimation upAnimation3 = new DoubleAnimation()
                    {
                        To = 0,
                        Duration = TimeSpan.FromSeconds(animationDuration),
                        EasingFunction = easing
                    };
                    Storyboard.SetTarget(upAnimation3, project);
                    Storyboard.SetTargetProperty(upAnimation3, new PropertyPath("GlobalOffsetZ"));

                    touchUpStoryboard.Children.Add(upAnimation1);
                    touchUpStoryboard.Children.Add(upAnimation2);
                    touchUpStoryboard.Children.Add(upAnimation3);

                    // Leaves the element with no projection at rest.
                    touchUpStoryboard.Completed += (sender, e) =>
                    {
                        element.Projection = null;
                    };

                    touchUpStoryboard.Begin();
                }
            }
        }
    }
}
