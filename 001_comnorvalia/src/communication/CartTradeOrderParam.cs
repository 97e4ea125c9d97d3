/*
 * Carries the input for creating a cart trade order: one CartTradeOrderIdentity per order with its
 * shipping mode, anonymity value and memo, plus the confirm-order info, cart type and extra
 * key/value fields.
 */
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    /// <summary>
    /// 创建购物车交易订单参数
    /// </summary>
    public class CartTradeOrderParam : BaseParam
    {
        public class CartTradeOrderIdentity
        {
            public string OrderIdentity = "";       //交易订单Id
            public TradeOrderParam.ShippingType ShippingMode = TradeOrderParam.ShippingType.INVALID;   //快递方式
            public string Anony = "";   //匿名加密参数
            public string Memo = "";    //寄语
        }

        public List<CartTradeOrderIdentity> CartTradeOrderList = new List<CartTradeOrderIdentity>();
        public CartTradeBuyInfoItem CartTradeBuyInfo;
        public int CartType;
        public Dictionary<string, string> ExtDict = new Dictionary<string, string>();//扩展字段字典

        public override void SetPrevKey()
        {

        }

        /// <summary>
        /// Returns false for every argument, so no two parameter sets count as equal.
        /// </summary>
        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }
    }
}
