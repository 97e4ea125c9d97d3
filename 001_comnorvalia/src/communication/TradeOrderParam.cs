/*
 * Carries the fields used to create a trade order. The string fields default to empty, shipping
 * starts at INVALID, and ExtDict holds extra key-value pairs. IsEqual always returns false, so no
 * two instances ever compare as equal, and SetPrevKey does nothing.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class TradeOrderParam : BaseParam
    {
        /// <summary>
        /// FREE is 0 and every other value is negative. INVALID (-100) is the default given to the
        /// shipping field below.
        /// </summary>
        public enum ShippingType
        {
            INVALID = -100,
            FREE = 0,
            POS = -1,
            EXP = -4,
            EMS = -7,
            COD = -11
        }

        public String itemNumId = "";            // 商品id
        public String outOrderId = "";         // 外部交易号  可不传*/
        public String quantity = "";            // - 购买数量
        public ShippingType shipping = ShippingType.INVALID; // - 运送方式*
        public String skuId = "";                   // - 产品SKU
        public String checkCode = "";              // - i.failPayBack(encodeURIComponent(Cookie.get('m_tb_checkcode')
        public List<BaseElementType> promList = new List<BaseElementType>();	//优惠
        public String memo = "";	//备注
        public String anony = "";             // - 是否匿名
        public String addressId = "";           // - 地址ID
        public String jhsKey = "";              // - 聚划算玩法key

        public Dictionary<string, string> ExtDict = new Dictionary<string, string>();

        public TradeOrderParam()
        {
        }

        public override void SetPrevKey()
        {
        }

        public override bool IsEqual( BaseParam _sp )
        {
            return false;
        }
    }
}
