/*
 * Creates a trade order and builds the payment URLs used around it. SetParams copies a
 * TradeOrderParam onto the single ApiRequest, SetExtParams adds extra key/value pairs on top, and
 * createOrder sends whatever those calls left on the request. AsyncRequestCallback then stores the
 * result for getTradeOrderItem. The static URL builders add the client's ttid and the login SID
 * from LoginImp to payment host addresses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.belrivia;

namespace com.norvalia.belrivia 
{
	/// <summary>
	/// 创建订单
	/// </summary>
	public class TradeOrderImp : BaseBusiness
	{

        /// <summary>
        /// Parameter names sent to the order API. The two promotion names also serve as
        /// LabelElement keys in promList.
        /// </summary>
        private static string CREATETRADE_IN_PARAM_ITEMNUMID = "itemId";
        private static string CREATETRADE_IN_PARAM_OUTORDERID = "outOrderId";
        private static string CREATETRADE_IN_PARAM_QUANTITY = "quantity";
        private static string CREATETRADE_IN_PARAM_SHIPPING = "shipping";
        private static string CREATETRADE_IN_PARAM_SKUID = "skuId";
        private static string CREATETRADE_IN_PARAM_MEMO = "memo";
        private static string CREATETRADE_IN_PARAM_ANONY = "anony";
        private static string CREATETRADE_IN_PARAM_ADDRESSID = "addressId";
        private static string CREATETRADE_IN_PARAM_JHSKEY = "jhsKey";
        //联合登录校验码
        private static string CREATETRADE_IN_PARAM_CHECKCODE = "checkCode";

        ////促销相关
        //促销品
        private static string CREATETRADE_IN_PARAM_ITEMPROMID = "umpItemPromId";

		private static string CREATETRADE_IN_PARAM_SHOPPROMID = "umpShopPromId";

        /// <summary>
        /// Created once in the constructor and reused for every order, so each SetParams must clear
        /// what the previous order left.
        /// </summary>
        private ApiRequest m_TradeOrderReq = null;
		
		//创建订单结果
		private CreateTradeOrderItem m_TradeOrder = new CreateTradeOrderItem();
		
		//订单参数
		private TradeOrderParam m_TradeOrderParams = new TradeOrderParam();

		//扩展参数
		private Dictionary<String, String> m_ExtParams = null;
		

        /// <summary>
        /// 构造时，初始化服务器端接口
        /// </summary>
        public TradeOrderImp() : base()
        {
            if (null == m_TradeOrderReq)
            {
                m_TradeOrderReq = new ApiRequest(new CreateTradeOrderConnHelper());
            }
        }
		
		#region 支付宝火箭支付

		/// <summary>
		/// 生成支付宝支付有关的URL
		/// </summary>
		/// <param name="alipayUrl"></param>
		/// <returns></returns>
		public static String AssembleAlipayUrl(String alipayUrl) 
		{
            String url = alipayUrl;
			String sign = "";
			// The host swap works on a copy, while the suffix and sid checks below look at the
			// unmodified input.
			url = alipayUrl.Replace("http://mali.alipay.net", "http://mali.alipay.com");
			// If the refer/tclient suffix is already present, only ttid is added; otherwise the
			// suffix follows ttid. A URL with neither the suffix nor sid ends up with ttid, then
			// the suffix, then sid appended in that order.
			if (alipayUrl.IndexOf("&refer=tbc&tclient=wp7") >= 0) 
			{
				sign = "&ttid=" + BaseConfigRes.Ttid;
			}
			else 
			{
				sign = "&ttid=" + BaseConfigRes.Ttid + "&refer=tbc&tclient=wp7";
			}
			url += sign;
			// Any occurrence of the substring sid counts as present, so an existing sid parameter
			// is not added twice.
			if (alipayUrl.IndexOf("sid") < 0)
			{
				url += "&sid=" + LoginImp.GetSID();
			}
			return url;
		}
		
		
		/// <summary>
		/// 获取阿里支付地址,单笔时使用
		/// </summary>
		/// <param name="alipayOrderId"></param>
		/// <returns></returns>
        public static String GetAlipayUrl(String alipayOrderId)
        {      
            // The single-trade form passes the session as s_id rather than sid.
            String url = "http://mali.alipay.com/w/trade_pay.do?alipay_trade_no=" + alipayOrderId + "&s_id=" + LoginImp.GetSID()
				+ "&ttid=" + BaseConfigRes.Ttid + "&refer=tbc&tclient=wp7";
			
            return url;
        }
		
		
		/// <summary>
		/// 获取阿里支付地址
		/// </summary>
		/// <param name="alipayOrderIds"></param>
		/// <returns></returns>
		public static String GetAlipayMultiUrl(String alipayOrderIds){
			// alipayOrderIds goes into the URL as given; joining several ids is up to the caller.
			String url = "http://mali.alipay.com/batch_payment.do?trade_nos=" + alipayOrderIds + "&s_id=" +  LoginImp.GetSID()
					+ "&ttid=" + BaseConfigRes.Ttid + "&refer=tbc&tclient=wp7";
			
			return url;
		}
		
		#endregion

        /// <summary>
        /// 货到付款订单点击快捷付款按钮时调用确认付款的url
        /// </summary>
        /// <param name="alipayOrderId"></param>
        /// <returns></returns>
        public static String GetConfirmGoodsUrl(String alipayOrderId)
        {
            return "http://mali.alipay.com/w/confirmGoods.do?alipay_trade_no=" + alipayOrderId + "&s_id=" + LoginImp.GetSID()
                + "&ttid=" + BaseConfigRes.Ttid + "&refer=tbc&tclient=wp7";
        }

        /// <summary>
        /// 货到付款订单点击快捷付款按钮时调用确认付款的url("result_code=5")
        /// </summary>
        /// <param name="tbOrderId"></param>
        /// <returns></returns>
        private static String GetConfirmGoodsUrlByTBId(String tbOrderId)
        {
            return "http://wap.market.example/trade/baobei_pay.htm?result_code=5&need_batch_pay=false&&out_id=null&pay_order_id=" + tbOrderId + "&sid=" + LoginImp.GetSID()
                + "&ttid=" + BaseConfigRes.Ttid;
        }
		/// <summary>
		/// 传参
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public override void SetParams(BaseParam param)
        {
			// param must be a TradeOrderParam. Any other type gives null here, and the next
			// dereference throws.
			m_TradeOrderParams = param as TradeOrderParam;
			// Everything from the previous order is cleared first, so the optional fields below
			// are sent only when this param sets them.
			m_TradeOrderReq.removeAllMtopParams();
			m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_ITEMNUMID, m_TradeOrderParams.itemNumId);
			m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_QUANTITY, m_TradeOrderParams.quantity);
			m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_OUTORDERID);
			// outOrderId, addressId, jhsKey and checkCode must be non-null, since Equals is called
			// on them. An empty string leaves the field out.
			if (!m_TradeOrderParams.outOrderId.Equals("")) {
				m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_OUTORDERID, m_TradeOrderParams.outOrderId);
			}
			
			m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_SHIPPING);
			// INVALID means no shipping choice, so the field is omitted; any other value is sent
			// as its integer.
			if (m_TradeOrderParams.shipping != TradeOrderParam.ShippingType.INVALID) {
				m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_SHIPPING, (int)m_TradeOrderParams.shipping);
			}
			
			
			m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_SKUID);
			if (null != m_TradeOrderParams.skuId && !m_TradeOrderParams.skuId.Equals("")) {
				m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_SKUID, m_TradeOrderParams.skuId);
			}
			
			m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_MEMO, m_TradeOrderParams.memo);
			m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_ANONY, m_TradeOrderParams.anony);
			m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_ADDRESSID);
			if (!m_TradeOrderParams.addressId.Equals("")) {
				m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_ADDRESSID, m_TradeOrderParams.addressId);
			}
			m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_JHSKEY);
			if (!m_TradeOrderParams.jhsKey.Equals("")) {
				m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_JHSKEY, m_TradeOrderParams.jhsKey);
			}
            m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_CHECKCODE);
            if (!m_TradeOrderParams.checkCode.Equals(""))
            {
                m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_CHECKCODE, m_TradeOrderParams.checkCode);
            }
			

			
			//////促销相关
			m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_ITEMPROMID);
			m_TradeOrderReq.removeMtopParam(CREATETRADE_IN_PARAM_SHOPPROMID);
			
			// promList must be non-null. Only LABEL elements whose Key is one of the two promotion
			// names are forwarded; all other elements are ignored.
			foreach(BaseElementType element in m_TradeOrderParams.promList){
				if(element.Type.Equals(TradeBuyElementType.LABEL)){
					LabelElement le = element as LabelElement;
					if(le.Key.Equals(CREATETRADE_IN_PARAM_ITEMPROMID)){
						m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_ITEMPROMID, le.Value);
					}else if(le.Key.Equals(CREATETRADE_IN_PARAM_SHOPPROMID)){
						m_TradeOrderReq.setMtopApiParams(CREATETRADE_IN_PARAM_SHOPPROMID, le.Value);
					}
				}
			}
			
			// ExtDict must be non-null. The stored m_ExtParams are applied last, so extra
			// parameters given through SetExtParams survive the clear above and are still sent
			// after a later SetParams.
			foreach(string key in m_TradeOrderParams.ExtDict.Keys){
				m_TradeOrderReq.setMtopApiParams(key,m_TradeOrderParams.ExtDict[key]);
			}
			ApplyExtParams();
        }

        private void ApplyExtParams()
        {
            // Does nothing until SetExtParams has stored a dictionary.
            if (null == m_ExtParams)
            {
                return;
            }
            foreach (string key in m_ExtParams.Keys)
            {
                m_TradeOrderReq.setMtopApiParams(key, m_ExtParams[key]);
            }
        }
            
            
        /// <summary>
        /// 取参数
        /// </summary>
        /// <returns></returns>
        public BaseParam GetParams()
        {
            return m_TradeOrderParams;
        }
            
        /// <summary>
        /// 设置扩展参数
        /// </summary>
        /// <param name="paramsDict"></param>
        public void SetExtParams(Dictionary<String, String> paramsDict)
        {
            // Stored in both places and applied at once, so the values reach the request whether
            // this is called before or after SetParams.
            m_TradeOrderParams.ExtDict = paramsDict;
            m_ExtParams = paramsDict;
            ApplyExtParams();
        }
		/// <summary>
		/// 创建订单
		/// </summary>
		/// <param name="context">调用时的上下文信息，在异步调用时会作为参数原样返回。</param>
		/// <returns>返回TbResultCode.PENDING启动网络连接</returns>
		public TbResultCode createOrder(Object context = null)
		{
            // Registered again on every call, because the callback removes the observer after each
            // reply.
            m_TradeOrderReq.registerObserver(this);
            // ttid is set through setParam, separately from the API parameters set in SetParams.
            m_TradeOrderReq.setParam("ttid", BaseConfigRes.Ttid);
			m_TradeOrderReq.SendApiRequest(context);
			return TbResultCode.PENDING;
		}
		
		/// <summary>
		/// 获取创建的订单对象
		/// </summary>
		/// <returns></returns>
		public CreateTradeOrderItem getTradeOrderItem(){
			// Returns the last successful result. Before any success, it is the empty
			// CreateTradeOrderItem made at construction.
			return m_TradeOrder;
		}
		
		
		public override void AsyncRequestCallback(int reqType, TbResultCode resultInt,  
            String description, Object context, Dictionary<String, Object> auctionResult)
        {
            switch (reqType)
            {
                case TaoApiRequestType.TAOAPITYPE_TRADE_CREATETRADE:
					if (null != m_TradeOrderReq) {
						// The observer is removed on success and on failure alike.
						m_TradeOrderReq.removeObserver(this);
					}
					// A failed reply keeps the previous order object.
					if(resultInt == TbResultCode.SUCCESS){
						//包括CreateTradeOrderItem和错误码
						m_TradeOrder = (CreateTradeOrderItem)auctionResult["resultData"];
					}
                 break;
			
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
	}
}
