/*
 * Wraps a list of OrderItem under the property name order. The constructor and Reset each assign a
 * fresh empty list, so the list starts non-null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace com.norvalia.belrivia
{
    public class OrdersItem
    {
        public List<OrderItem> order
        {
            get;
            set;
        }
        public OrdersItem()
        {
            Reset();
        }

        public void Reset()
        {
            order = new List<OrderItem>();
        }
    }
}
