/*
 * Animates the group view of a TBPerformanceLongListSelector by rotating each realised group item
 * around its X axis through a PlaneProjection. On opening, items swing in from -90 to 0 degrees.
 * On closing, the close is cancelled at first so the items can swing out from 0 to 90 degrees.
 * When that storyboard completes, the handler closes the view itself and then scrolls to the
 * selected group. Both handlers build a new Storyboard each time, with one DoubleAnimation per
 * item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using LanroVik.Controls;
using LanroVik.Core;

namespace LanroVik.Behaviors {
    public class TBPerformanceLongListSelectorAnimatedGroupViewBehavior : Behavior<TBPerformanceLongListSelector> {
        protected override void OnAttached() {
            base.OnAttached();
            this.AssociatedObject.GroupViewOpened += AssociatedObject_GroupViewOpened;
            this.AssociatedObject.GroupViewClosing += AssociatedObject_GroupViewClosing;
        }

        /// <summary>
        /// Setting Cancel keeps the view open while the animation plays; CloseGroupView in the
        /// Completed handler does the real close.
        /// </summary>
        void AssociatedObject_GroupViewClosing(object sender, GroupViewClosingEventArgs e) {
            TBLog.WriteLine("LongListSelector GroupViewClosing");
            e.Cancel = true;
            // With no ItemsControl there is nothing to animate, but the close stays cancelled, so
            // the view remains open.
            if (e.ItemsControl == null) {
                TBLog.WriteLine("LongListSelector GroupViewClosing e.ItemsControl == null.");
                return;
            }
            Storyboard storyboard = new Storyboard();
            var itemsControl = e.ItemsControl;
            foreach (var item in itemsControl.Items) {
                // ContainerFromItem returns null for items with no generated container, so only
                // those items get an animation.
                UIElement container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (container != null) {
                    // The first visual child of the container is rotated, not the container
                    // itself.
                    FrameworkElement presenter = VisualTreeHelper.GetChild(container, 0) as FrameworkElement;
                    if (presenter != null) {
                        // Over 185 ms, 0 to 90 degrees turns each item edge-on, so it disappears
                        // from view before the close.
                        DoubleAnimation doubleAnimation = new DoubleAnimation { From = 0, To = 90, Duration = TimeSpan.FromMilliseconds(185) };
                        Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(PlaneProjection.RotationXProperty));
                        // A projection is created only when none exists, so one PlaneProjection is
                        // reused across later open and close runs.
                        if (presenter.Projection == null) {
                            presenter.Projection = new PlaneProjection();
                        }
                        Storyboard.SetTarget(doubleAnimation, presenter.Projection);
                        storyboard.Children.Add(doubleAnimation);
                    }
                }
            }
            // The scroll is posted through the dispatcher so that it runs after CloseGroupView has
            // returned. The check on AssociatedObject covers a behaviour detached before the
            // animation ends.
            storyboard.Completed += delegate {
                if (this.AssociatedObject != null) {
                    this.AssociatedObject.CloseGroupView();
                    Deployment.Current.Dispatcher.BeginInvoke(() => {
                        this.AssociatedObject.ScrollToGroup(e.SelectedGroup);
                    });
                }
                TBLog.WriteLine("LongListSelector GroupView did closed");
            };
            storyboard.Begin();
        }

        /// <summary>
        /// Unlike closing, opening is not cancelled; items start edge-on at -90 degrees and turn
        /// flat over 185 ms while the view is already showing.
        /// </summary>
        void AssociatedObject_GroupViewOpened(object sender, GroupViewOpenedEventArgs e) {
            TBLog.WriteLine("LongListSelector GroupViewOpening");
            Storyboard storyboard = new Storyboard();
            var itemsControl = e.ItemsControl;
            foreach (var item in itemsControl.Items) {
                UIElement container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (container != null) {
                    FrameworkElement presenter = VisualTreeHelper.GetChild(container, 0) as FrameworkElement;
                    if (presenter != null) {
                        DoubleAnimation doubleAnimation = new DoubleAnimation { From = -90, To = 0, Duration = TimeSpan.FromMilliseconds(185) };
                        Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(PlaneProjection.RotationXProperty));
                        if (presenter.Projection == null) {
                            presenter.Projection = new PlaneProjection();
                        }
                        Storyboard.SetTarget(doubleAnimation, presenter.Projection);
                        storyboard.Children.Add(doubleAnimation);
                    }
                }
            }

            storyboard.Completed += (object o, EventArgs e0) => {
                TBLog.WriteLine("LongListSelector GroupView did opened");
            };
            storyboard.Begin();
        }

    }
}
