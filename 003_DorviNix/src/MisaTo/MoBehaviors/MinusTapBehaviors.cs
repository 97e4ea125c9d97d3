/*
 * Attached to a button, each tap removes one unit from the first item in the edit cart list, but
 * never takes the quantity below 1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DorviNix.ViewModels;

namespace DorviNix.MisaTo.MoBehaviors
{
    public class MinusTapBehaviors : System.Windows.Interactivity.Behavior<Button>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Tap += (s,e)=> 
            {
                MyShoppingCartItem item = (this.AssociatedObject.DataContext as MyShoppingCartEditViewModel).EditCartList[0];
                if (item.Quantity > 1)
                {
                    // Price holds the total for all units, so one unit's share is subtracted:
                    // Price "30" with Quantity 3 gives 30 - 30/3 = "20" and Quantity 2.
                    item.Price = (Double.Parse(item.Price) - (Double.Parse(item.Price) / item.Quantity)).ToString();
                    item.Quantity -= 1;
                }
            };
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
