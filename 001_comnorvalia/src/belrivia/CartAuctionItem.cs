/*
 * Holds a cart's items split into two lists of CartItemInfo: invalid or unselected items, and the
 * items that take part in creating the order. The constructor calls Reset, so both lists start as
 * non-null empty lists. Reset assigns new lists rather than clearing the old ones, so references
 * held elsewhere keep their old contents.
 */
using System.Collections.Generic;
using com.norvalia.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.belrivia
{
    public class CartAuctionItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CartAuctionItem()
        {
            this.Reset();
        }

        /// <summary>
        /// 重置类
        /// </summary>
        public void Reset()
        {
            this.InvalidList = new List<CartItemInfo>();
            this.ValidList = new List<CartItemInfo>();
        }
         
        /// <summary>
        /// 失效未选中宝贝列表
        /// </summary>
        public List<CartItemInfo> InvalidList
        {
            set;
            get;
        }
         
        /// <summary>
        /// 参与订单创建的宝贝列表
        /// </summary>
        public List<CartItemInfo> ValidList
        {
            set;
            get;
        }
    }
}
