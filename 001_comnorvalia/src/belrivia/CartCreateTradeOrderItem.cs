/*
 * Carries the outcome of creating trade orders from a cart: order IDs, payment order IDs and a
 * payment link, all as strings. The constructor calls Reset, which sets both ID strings to empty
 * and the link to a fixed default mobile address.
 */
using System;
using com.norvalia.common;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    public class CartCreateTradeOrderItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CartCreateTradeOrderItem()
        {
            this.Reset();
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            this.BizOrderIds = "";
            this.AlipayOrderIds = "";
            this.AlipayUrl = "http://m.norvalia.com";
        }
        /// <summary>
        /// 订单号
        /// </summary>
        public String BizOrderIds { get; set; }
        /// <summary>
        /// 支付单号
        /// </summary>
        public String AlipayOrderIds { get; set; }
        /// <summary>
        /// 支付宝支付连接
        /// </summary>
        public String AlipayUrl { get; set; }
    }
}
