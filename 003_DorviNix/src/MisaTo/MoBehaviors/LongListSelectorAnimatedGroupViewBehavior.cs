/*
 * Turns the LongListSelector's group view into a tile flip. When the view opens, each realized
 * group tile whose first visual child is a Border turns about its X axis from -90 to 0 degrees in
 * 125 ms. When the view is about to close, the close is cancelled and the tiles turn from 0 to 90
 * degrees in 155 ms. Only after that storyboard completes does the code close the view and scroll
 * to the chosen group.
 */
using System;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using LanroVik.Core;


namespace DorviNix.MisaTo.MoBehaviors
{
    public class LongListSelectorAnimatedGroupViewBehavior : Behavior<LongListSelector>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // This handles the opened event, so the group items already have containers when
            // ContainerFromItem looks for them.
            this.AssociatedObject.GroupViewOpened += AssociatedObject_GroupViewOpened;
            this.AssociatedObject.GroupViewClosing += AssociatedObject_GroupViewClosing;
            
        }

        void AssociatedObject_GroupViewClosing(object sender, GroupViewClosingEventArgs e)
        {
            TBLog.WriteLine("LongListSelector GroupViewClosing");
            
            // Cancelling keeps the popup on screen while the tiles turn. The real close comes
            // later, from CloseGroupView in the Completed handler.
            e.Cancel = true;

            // With no items control the handler returns with the close still cancelled, so no
            // animation runs and CloseGroupView is not called.
            if (e.ItemsControl == null) return;

            Storyboard sb = new Storyboard();
            ItemsControl itemsControl = e.ItemsControl;
            foreach (var item in itemsControl.Items)
            {
                // Items that have no generated container give null and get no animation.
                UIElement ele = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (ele != null)
                {
                    Border b = VisualTreeHelper.GetChild(ele, 0) as Border;
                    if (b != null)
                    {
                        DoubleAnimation animation = new DoubleAnimation() { From = 0, To = 90, Duration = TimeSpan.FromMilliseconds(155) };
                        Storyboard.SetTargetProperty(animation, new PropertyPath(PlaneProjection.RotationXProperty));
                        // The target is the border's Projection, so the template must give that
                        // border a PlaneProjection for RotationX to resolve.
                        Storyboard.SetTarget(animation, b.Projection);
                        sb.Children.Add(animation);
                    }
                }
            }
            // The lambda reads e.SelectedGroup only when the animation ends. It checks
            // AssociatedObject first because the behavior may have been detached by then.
            sb.Completed += (o, e1) =>
            {
                if (this.AssociatedObject != null)
                {
                    this.AssociatedObject.CloseGroupView();
                    //在关闭的过程中滚动到目的地
                    this.AssociatedObject.ScrollToGroup(e.SelectedGroup);
                }
                TBLog.WriteLine("LongListSelector GroupView did closed");
            };
            sb.Begin();
        }

        void AssociatedObject_GroupViewOpened(object sender, GroupViewOpenedEventArgs e)
        {
            TBLog.WriteLine("LongListSelector GroupViewOpening");
            Storyboard sb = new Storyboard();
            ItemsControl itemsControl = e.ItemsControl;
            foreach (var item in itemsControl.Items)
            {
                UIElement ele = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (ele != null)
                {
                    Border b = VisualTreeHelper.GetChild(ele, 0) as Border;
                    if (b != null)
                    {
                        DoubleAnimation animation = new DoubleAnimation() { From = -90, To = 0, Duration = TimeSpan.FromMilliseconds(125) };
                        Storyboard.SetTargetProperty(animation, new PropertyPath(PlaneProjection.RotationXProperty));
                        Storyboard.SetTarget(animation, b.Projection);
                        sb.Children.Add(animation);
                    }
                }
            }
            sb.Completed += (o, e0) =>
            {
                TBLog.WriteLine("LongListSelector GroupView did opened");
            };
            sb.Begin();
        }
    }
}
