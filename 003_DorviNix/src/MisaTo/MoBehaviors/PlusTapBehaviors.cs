/*
 * Adds one to the quantity of the first item in the cart edit view model's list when the button is
 * tapped. It also raises the item's price text by one unit's worth.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;
using DorviNix.ViewModels;

namespace DorviNix.MisaTo.MoBehaviors
{
    /// <summary>
    /// Represents tap behavior
    /// </summary>
    public class PlusTapBehaviors : Behavior<Button>
    {
        /// <summary>
        /// OnAttached
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            // attach a handler to attached element

            AssociatedObject.Tap += ((s, e) =>
            {
                var tmp = AssociatedObject.DataContext as MyShoppingCartEditViewModel;
                MyShoppingCartItem item = tmp.EditCartList[0];
                // Price holds the total for the current quantity, so adding total/quantity adds
                // one unit. For example, price 30 with quantity 3 becomes 40, and then quantity
                // becomes 4. The price is computed before the quantity changes because it divides
                // by the old quantity.
                item.Price = (double.Parse(item.Price) + double.Parse(item.Price)/item.Quantity).ToString();
                item.Quantity = item.Quantity + 1;
            });
        }

        /// <summary>
        /// OnDetaching
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
    }
}
