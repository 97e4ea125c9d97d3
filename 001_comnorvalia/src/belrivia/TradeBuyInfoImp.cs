/*
 * Requests the pre-purchase information for an item. Callers fill a TradeBuyInfoParam through
 * SetParams or the item, SKU and quantity setters, then call FetchData, which copies the fields
 * into one ApiRequest, created on first use, and sends it. The BUYINFO_REQ reply in
 * AsyncRequestCallback unregisters this object and, on success, replaces tradeBuyInfoItem with the
 * parsed result. The delivery-list, promotion and item getters read that object, so they see reply
 * data only after the callback; before it they read the object created at construction.
 */
using System;
using System.Collections.Generic;

using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 购买前信息imp
    /// </summary>
    public class TradeBuyInfoImp:BaseBusiness
    {
        //请求信息
        private TradeBuyInfoParam m_Params = new TradeBuyInfoParam();
        private ApiRequest m_TradeBuyInfoReq = null;
        /// <summary>
        /// Starts as a new item so the getters have an object to read before any reply arrives.
        /// </summary>
        TradeBuyInfoItem tradeBuyInfoItem = new TradeBuyInfoItem();

        /// <summary>
        /// 设置请求参数
        /// </summary>
        /// <param name="param">参数</param>
        public override void SetParams(BaseParam param)
        {
            // param must be a TradeBuyInfoParam: for any other type the as cast stores null, and
            // the setters and FetchData read through m_Params.
            m_Params = param as TradeBuyInfoParam;
        }
        /// <summary>
        /// 设置itemId参数
        /// </summary>
        /// <param name="itemId">宝贝id</param>
        public void SetItemId(String itemId)
        {
            m_Params.itemId = itemId;
        }
        /// <summary>
        /// 设置skuId
        /// </summary>
        /// <param name="skuId">宝贝skuId</param>
        public void SetSkuId(String skuId)
        {
            m_Params.skuId = skuId;
        }
        /// <summary>
        /// 设置数量
        /// </summary>
        /// <param name="quantity">宝贝数量</param>
        public void SetQuantity(String quantity)
        {
            m_Params.quantity = quantity;
        }

        /// <summary>
        /// 获取购买前信息
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>结果码</returns>
        public TbResultCode FetchData(object context = null)
        {
            if (m_TradeBuyInfoReq == null)
            {
                m_TradeBuyInfoReq = new ApiRequest(new TradeBuyInfoConnHelper());
            }

            m_TradeBuyInfoReq.setMtopApiParams("itemId", m_Params.itemId);
            m_TradeBuyInfoReq.setMtopApiParams("address", m_Params.address);
            m_TradeBuyInfoReq.setMtopApiParams("quantity", m_Params.quantity);
            m_TradeBuyInfoReq.setMtopApiParams("includeDeliver", m_Params.includeDeliver);
            m_TradeBuyInfoReq.setMtopApiParams("skuId", m_Params.skuId);
            // tgKey is removed first because the request object is reused; without this, a tgKey
            // from an earlier call would stay on the request when the current one has none.
            m_TradeBuyInfoReq.removeMtopParam("tgKey");
            // tgKey must not be null; an empty string means no tgKey is sent.
            if (!m_Params.tgKey.Equals(""))
            {
                m_TradeBuyInfoReq.setMtopApiParams("tgKey", m_Params.tgKey);
            }
            // Registered on every fetch; the BUYINFO_REQ callback removes it whatever the result.
            m_TradeBuyInfoReq.registerObserver(this);
            m_TradeBuyInfoReq.SendApiRequest(context, (int)ConnectionManager.priority.COMM_REQUEST);
            return TbResultCode.RESULT_UNDER_GOING;
        }
        /// <summary>
        /// 获取物流列表
        /// </summary>
        /// <returns>物流列表</returns>
        public List<BuyAuctionDeliverItem> GetDeliverList()
        {
            return tradeBuyInfoItem.DeliverList;
        }
        /// <summary>
        /// 获取优惠信息
        /// </summary>
        /// <returns>优惠信息</returns>
        public List<BaseElementType> GetPromList()
        {
            return tradeBuyInfoItem.PromInfo;
        }
        public TradeBuyInfoItem GetTradeBuyInfoItem()
        {
            return tradeBuyInfoItem;
        }

        /// <summary>
        /// 异步请求回调
        /// </summary>
        /// <param name="resultInt">结果码</param>
        /// <param name="description">描述</param>
        /// <param name="context">上下文</param>
        /// <param name="auctionResult">获取的详细信息</param>
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<String, Object> auctionResult)
        {
            switch (reqType)
            {
                case (int)ConnectionManager.netType.BUYINFO_REQ:
                    if (m_TradeBuyInfoReq != null)
                    {
                        m_TradeBuyInfoReq.removeObserver(this);
                    }
                    if (resultInt == TbResultCode.RESULT_OK)
                    {
                        // On failure tradeBuyInfoItem keeps its previous value. On success it
                        // becomes null if resultData is not a TradeBuyInfoItem.
                        tradeBuyInfoItem = auctionResult["resultData"] as TradeBuyInfoItem;
                    }
                    break;
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
