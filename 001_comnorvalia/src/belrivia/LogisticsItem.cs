/*
 * Holds one order's shipment display fields and fetches three kinds of extra data for it, all
 * keyed by PayOrderId. Each fetch method creates its own ApiRequest on first use, sets parameters,
 * registers this object as observer and sends, returning RESULT_PENDING at once. Results arrive
 * later through AsyncRequestCallback, which branches on the request type to copy AlipayNo,
 * LogisticsDetail or ConfirmGoodsUrl into this object before passing the event on to the base
 * class. PayOrderId has to be set before any fetch is called, since every request reads it at send
 * time.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    public class LogisticsItem : UnitService
    { 
        /// <summary>
        /// Each request object is created on first use and reused by later calls to the same
        /// method, so a repeat call overwrites its parameters before sending again.
        /// </summary>
        private ApiRequest m_LogisticsReq;
        private ApiRequest m_GetTradeFullInfoReq;
        private ApiRequest m_GetConfirmGoodsUrlReq;

        /// <summary>
        /// Starts with every string property empty and no logistics detail.
        /// </summary>
        public LogisticsItem() { Reset(); }

        /// <summary>
        /// Clears the displayed fields only; the request objects and ConfirmGoodsUrl are left as
        /// they are, so a reset item can fetch again once PayOrderId is set.
        /// </summary>
        public void Reset()
        {
            PicUrl = "";
            Num = "";
            Title = "";
            Paid = "";
            Status = "";
            Seller = "";
            WwUrl = "";
            LatestLogistic = "";
            PayOrderId = "";
            SellerPhone = "";
            LogisticsDetail = null;
            AlipayNo = "";
        }

        [JsonConverterAttribute(typeof(PixSizeConverter))]
        public string PicUrl
        { get; set; }

        public string Num
        { get; set; }

        [JsonConverterAttribute(typeof(HtmlConverter))]
        public string Title
        { get; set; }

        public string Paid
        { get; set; }

        [JsonConverterAttribute(typeof(HtmlConverter))]
        public string Status
        { get; set; }

        [JsonConverterAttribute(typeof(HtmlConverter))]
        public string Seller
        { get; set; }

        public string WwUrl
        { get; set; }


        [JsonConverterAttribute(typeof(HtmlConverter))]
        public string LatestLogistic
        { get; set; }

        public string PayOrderId
        { get; set; }

        public string SellerPhone
        { get; set; }

        public string AlipayNo
        { get; set; }

        public LogisticsDetail LogisticsDetail
        { get; set; }
                

        //------------------------------------
        public TbResultCode FetchLogisticsDetail(object context = null)
        {
            if(m_LogisticsReq == null)
            {
                m_LogisticsReq = new ApiRequest(new GetLogisticsDetailConnHelper());
            }
            // Only orderId is sent; an empty PayOrderId is passed through unchanged.
            m_LogisticsReq.setMtopApiParams("orderId", PayOrderId);
            
            // Registering this object routes the response to AsyncRequestCallback below.
            m_LogisticsReq.registerObserver(this);
            m_LogisticsReq.SendApiRequest(context, BusinessDef.TIMEOUT_GENERAL);
            
            return TbResultCode.RESULT_PENDING;
        }

        public TbResultCode FetchFullInfoData(object context = null)
        {
            if(m_GetTradeFullInfoReq == null)
            {
                m_GetTradeFullInfoReq = new ApiRequest(new GetTradeFullInfoConnHelper());
            }
            
            // FIELD_STR asks for just the three listed fields; the callback reads only AlipayNo
            // from the returned TradeItem.
            m_GetTradeFullInfoReq.setParam("fields", FIELD_STR);
            m_GetTradeFullInfoReq.setParam("tid", PayOrderId);
            
            m_GetTradeFullInfoReq.registerObserver(this);
            m_GetTradeFullInfoReq.SendApiRequest(context, BusinessDef.TIMEOUT_GENERAL);

            return TbResultCode.RESULT_PENDING;
        }

        public const string FIELD_STR = "alipay_no, seller_mobile, seller_phone";

        public string ConfirmGoodsUrl = "";
        public TbResultCode GetConfirmGoodsUrl(object context = null)
        {
            if(m_GetConfirmGoodsUrlReq == null)
            {
                m_GetConfirmGoodsUrlReq = new ApiRequest(new GetConfirmGoodsUrlConnHelper());
            }
            m_GetConfirmGoodsUrlReq.setMtopApiParams("payOrderId", PayOrderId);
            // The session id is read from LoginImp at the moment of the call, not stored on this
            // item.
            m_GetConfirmGoodsUrlReq.setMtopApiParams("sid", LoginImp.GetSID());

            m_GetConfirmGoodsUrlReq.registerObserver(this);
            m_GetConfirmGoodsUrlReq.SendApiRequest(context, BusinessDef.TIMEOUT_GENERAL);

            return TbResultCode.RESULT_PENDING;
        }

        /// <summary>
        /// All three requests report here, and reqType tells which one answered, so one observer
        /// serves all of them.
        /// </summary>
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt,
                    string description, object context, Dictionary<String, Object> auctionResult)
        {
            switch (reqType)
            {
                case BusinessDef.RT_FETCH_CURRENT_TRADEFULLINFO:
                    {
                        if (resultInt == TbResultCode.RESULT_SUCCESS)
                        {
                            // On success the result is expected as a TradeItem under resultData;
                            // any other type leaves AlipayNo unchanged.
                            TradeItem item = auctionResult["resultData"] as TradeItem;
                            if (item != null)
                            {
                                AlipayNo = item.AlipayNo;
                            }
                        }
                        break;
                    }
                case BusinessDef.RT_FETCH_LOGISTICDETAIL:
                    {
                        if (m_LogisticsReq != null)
                        {
                            // Only the logistics request detaches this observer after its answer;
                            // the other two stay registered.
                            m_LogisticsReq.removeObserver(this);
                        }
                        if (resultInt == TbResultCode.RESULT_SUCCESS)
                        {
                            object resultData;
                            LogisticsDetail detail = auctionResult.TryGetValue("resultData", out resultData) ? resultData as LogisticsDetail : null;
                            if (detail != null)
                            {
                                LogisticsDetail = detail;
                                // Copies this order's id onto the detail, since the detail object
                                // was built from the response.
                                LogisticsDetail.PayOrderId = PayOrderId;
                            }
                        }

                        break;
                    }
                case BusinessDef.RT_GET_CONFIRMGOODSURL:
                    {
                        if (resultInt == TbResultCode.RESULT_SUCCESS)
                        {
                            string strTmpUrl = auctionResult["resultData"] as string;
                            if (strTmpUrl != null)
                            {
                                ConfirmGoodsUrl = strTmpUrl + "&tclient=wp7";
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
            // The base handler runs for every request type, including unknown ones and failures,
            // after this object's own fields are updated.
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
