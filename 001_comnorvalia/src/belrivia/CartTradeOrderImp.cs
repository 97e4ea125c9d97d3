/*
 * Turns a CartTradeOrderParam into request parameters for the cart create-order API and sends the
 * request asynchronously. Callers must call SetParams first and createOrder second. SetParams
 * wipes and refills the parameter set, and createOrder adds the session id and ttid before
 * sending. The reply arrives in AsyncRequestCallback. For the confirm-payment-cart type, the
 * callback unregisters this object and stores the returned order on success. The base class
 * handles the callback afterwards in every case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    //此类用于执行创建订单的业务搜索。
    public class CartTradeOrderImp : BaseBusiness
    {
        private const string PROTOCOL_PARAM_SID = ConnectorHelper.PROTOCOL_PARAM_SID;
        private const string RESULT_DATA = ConnectorHelper.RESULT_DATA;

        private ApiRequest m_CartTradeOrderReq;                             //创建订单搜索请求api
        /// <summary>
        /// Starts as an empty instance and is replaced only on a successful callback. After a
        /// failed request it keeps whatever it held before.
        /// </summary>
        public CartCreateTradeOrderItem CartTradeOrderItem = new CartCreateTradeOrderItem();          //返回购物车订单实例
        //传入参数，这个类只负责将订单的数据传递给请求api
        private CartTradeOrderParam m_CartTradeOrderParams = new CartTradeOrderParam();

        #region 传入参数设置
        private static String CREATECARTTRADE_IN_PARAM_CARTIDS = "cartIds";
        private static String CREATECARTTRADE_IN_PARAM_ADDRESSID = "addressId";
        private static String CREATECARTTRADE_IN_PARAM_ORDERINFOSTRING = "orderInfoString";
        /// <summary>
        /// These three keys are suffixes, not full names. SetParams prefixes each one with the
        /// order's OrderIdentity, so identity "X1" gives the key "X1post".
        /// </summary>
        private static String CREATECARTTRADE_IN_PARAM_POST = "post";
        private static String CREATECARTTRADE_IN_PARAM_ANONY = "anony";
        private static String CREATECARTTRADE_IN_PARAM_MEMO = "memo";

        private static String CREATECARTTRADE_IN_PARAM_CARTTYPE = "cartType";
        #endregion

        //创建订单搜索作为构造函数传入创建了
        public CartTradeOrderImp()
        {
            // Built once per instance and reused for every order. SetParams clears its parameters
            // each time.
            m_CartTradeOrderReq = new ApiRequest(new CartCreateTradeOrderConnHelper());
        }

        public override void SetParams(BaseParam param)
        {
            // Clears before the type check. A call with a null or wrong-typed argument therefore
            // leaves the request with no parameters at all.
            m_CartTradeOrderReq.removeAllMtopParams();
            // The "as" cast yields null for null or any other type, and the method then returns
            // early.
            m_CartTradeOrderParams = param as CartTradeOrderParam;
            if (null == m_CartTradeOrderParams)
                return;

            m_CartTradeOrderReq.setMtopApiParams(CREATECARTTRADE_IN_PARAM_CARTIDS,
                m_CartTradeOrderParams.CartTradeBuyInfo.ManifestPart.CartAllOrderHiddenData.Attributes.CartIds);
            m_CartTradeOrderReq.setMtopApiParams(CREATECARTTRADE_IN_PARAM_ADDRESSID,
                m_CartTradeOrderParams.CartTradeBuyInfo.AddressPart.DeliverId);
            m_CartTradeOrderReq.setMtopApiParams(CREATECARTTRADE_IN_PARAM_ORDERINFOSTRING,
                m_CartTradeOrderParams.CartTradeBuyInfo.ManifestPart.CartAllOrderHiddenData.Attributes.OrderInfoString);
            //判断是否是正确的购物车类型
            if (!m_CartTradeOrderParams.CartType.Equals(0))
            {
                m_CartTradeOrderReq.setMtopApiParams(CREATECARTTRADE_IN_PARAM_CARTTYPE,
                    m_CartTradeOrderParams.CartType);
            }

            // Copies every hidden attribute of each seller order, and of each item under it, into
            // the request under the attribute's own key.
            foreach (CartOrderManifestPart binItem in m_CartTradeOrderParams.CartTradeBuyInfo.CartOrderManifestPartList)
            {
                //OrderPart
                foreach (String str in binItem.CartOrderLevelPart.CartOrderHiddenData.Attributes.Keys)
                {
                    m_CartTradeOrderReq.setMtopApiParams(str, binItem.CartOrderLevelPart.CartOrderHiddenData.Attributes[str]);
                }

                //CartItemPart
                foreach (CartAuctionManifestPart iManifestPart in binItem.CartItemManifestPartList)
                {
                    // Items without hidden data are skipped. The order-level hidden data above has
                    // no such null check.
                    if ( null != iManifestPart.CartItemHiddenData)
                    {
                        foreach (String str in iManifestPart.CartItemHiddenData.Attributes.Keys)
                        {
                            m_CartTradeOrderReq.setMtopApiParams(str, iManifestPart.CartItemHiddenData.Attributes[str]);
                        }
                    }
                }
            }

            foreach (CartTradeOrderParam.CartTradeOrderIdentity Item in m_CartTradeOrderParams.CartTradeOrderList)
            {
                //下面新增的是每个卖家的快递方式和留言
                m_CartTradeOrderReq.setMtopApiParams(Item.OrderIdentity + CREATECARTTRADE_IN_PARAM_POST,
                    ((int)Item.ShippingMode).ToString());

                // Anony and memo are sent only when non-empty. An empty string omits the key.
                if (!Item.Anony.Equals(""))
                {
                    m_CartTradeOrderReq.setMtopApiParams(Item.OrderIdentity + CREATECARTTRADE_IN_PARAM_ANONY,
                         Item.Anony);
                }
                if (!Item.Memo.Equals(""))
                {
                    m_CartTradeOrderReq.setMtopApiParams(Item.OrderIdentity + CREATECARTTRADE_IN_PARAM_MEMO,
                        Item.Memo);
                }
            }

            // Extra entries are added last, after all the cart and per-seller parameters.
            foreach (String str in m_CartTradeOrderParams.ExtDict.Keys)
            {
                m_CartTradeOrderReq.setMtopApiParams(str, m_CartTradeOrderParams.ExtDict[str]);
            }
        }

        /// <summary>
        /// Returns whatever the last SetParams stored. This is null if that call's argument was not
        /// a CartTradeOrderParam.
        /// </summary>
        public BaseParam GetParams()
        {
            return m_CartTradeOrderParams;
        }

        //创建请求订单
        public TbResultCode createOrder(Object context = null)
        {
            // Registers before sending so the reply reaches AsyncRequestCallback. The sid is set
            // here rather than in SetParams, so a SetParams call made after this one clears it
            // along with the other parameters.
            m_CartTradeOrderReq.registerObserver(this);
            m_CartTradeOrderReq.setMtopApiParams(PROTOCOL_PARAM_SID, LoginImp.GetSID());
            m_CartTradeOrderReq.setParam("ttid", BaseConfigRes.Ttid);
            m_CartTradeOrderReq.SendApiRequest(context, (int)RequestMethod.GET_ASYNC);
            // Returns this code no matter what happens. The real outcome is known only when
            // AsyncRequestCallback runs.
            return TbResultCode.RESULTCODE_NETWORK_CONNON_ERROR;
        }

        /// <summary>
        /// 异步请求请求返回时的调用函数，委托实现
        /// </summary>
        /// <param name="reqType">Api请求类型</param>
        /// <param name="resultInt">错误码</param>
        /// <param name="description">操作描述</param>
        /// <param name="context">请求上下文</param>
        /// <param name="auctionResult">请求结果</param>
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            switch (reqType)
            {
                case (int)RequestType.NEWPIE_TRADE_CONFIRMPAYMENT_CART: //创建订单
                    if (null != m_CartTradeOrderReq)
                    {
                        // Unregisters on both success and failure, so each createOrder
                        // registration is matched by exactly one removal.
                        m_CartTradeOrderReq.removeObserver(this);
                    }
                    //搜索成功时候，返回购物车订单item
                    if (resultInt == TbResultCode.RESULTCODE_SUCCESS)
                    {
                        // The cast assumes that RESULT_DATA holds a CartCreateTradeOrderItem
                        // whenever the result is success.
                        CartTradeOrderItem = (CartCreateTradeOrderItem)auctionResult[RESULT_DATA];
                    }
                    break;
            }
            // Runs after CartTradeOrderItem has been updated, so anything the base class triggers
            // already sees the new order.
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
