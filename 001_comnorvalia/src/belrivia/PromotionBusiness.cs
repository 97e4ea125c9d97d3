/*
 * Fetches promotion data for an item or item SKU and caches each result under a key built from the
 * two ids. FetchData either replays a cached result through AsyncRequestCallback on the UI
 * dispatcher, or sends a request whose context is wrapped in ContextClass. The callback stores the
 * result in the cache and in PromotionItem, then unwraps the caller's context before passing it to
 * the base class. GetPromotionPrice reads from the same cache.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using System.Windows;

namespace com.norvalia.belrivia 
{
	/// <summary>
	/// 询问商品活动信息
	/// </summary>
	public class PromotionBusiness : BaseBusiness
    {
        private ApiRequest m_GetPromotionReq= null;

		/// <summary>
		/// Results keyed by _assemblePromKey. Nothing in this class removes entries, so a repeated
		/// item/SKU pair is answered from here without a network call.
		/// </summary>
		private Dictionary<String,PromotionItem> PromotionDict = new Dictionary<String,PromotionItem>(); 
		/// <summary>
		/// Most recent successful result, from the network or the cache; GetPromotionPrice falls
		/// back to it.
		/// </summary>
		public PromotionItem PromotionItem;
		public PromotionBusiness() : base()
        {
         
        }
       
        public TbResultCode FetchData(PromotionParam param, Object context = null)
        {

            if (null == m_GetPromotionReq)
            {
                m_GetPromotionReq = new ApiRequest(new PromotionConnHelper());
            }
			m_GetPromotionReq.setMtopApiParams("itemNumId", param.ItemNumId);
			// The SKU is cleared first so that a SKU from an earlier call is not sent with an item
			// that has none.
			m_GetPromotionReq.removeMtopParam("skuId");
			if(!param.SkuId.Equals("")){
				m_GetPromotionReq.setMtopApiParams("skuId", param.SkuId);
			}
            m_GetPromotionReq.registerObserver(this);
			string promKey = _assemblePromKey(param);
			var _context = new ContextClass {mContext = context, Identity = promKey};
			if(!promKey.Equals("")){
				if(PromotionDict.ContainsKey(promKey)){
					var _auctionResult = new Dictionary<string, object>();
					_auctionResult["resultData"] = PromotionDict[promKey];
					// A cache hit is still delivered asynchronously on the dispatcher with
					// SUCCESS, so callers see the same callback path as for a network reply. The
					// request parameters set above go unused.
					Deployment.Current.Dispatcher.BeginInvoke(()=>{
						AsyncRequestCallback(TaoApiRequestType.TAOAPITYPE_ITEMMULTIPROM, TbResultCode.SUCCESS, "", _context,  _auctionResult);	
					});
				}
				else{
					m_GetPromotionReq.SendApiRequest(_context);
				}
			}else{
            	// With both ids empty there is no key, so the raw context is sent and the reply is
            	// not cached.
            	m_GetPromotionReq.SendApiRequest(context);
			}
            return TbResultCode.PENDING;

        }
		
		/// <summary>
		/// When both ids are present the key is "item;sku", so 123 and 45 give "123;45". With one
		/// id empty the other is used alone, and with both empty the key is empty. Neither id may
		/// be null, since Equals is called on both.
		/// </summary>
		private string _assemblePromKey(PromotionParam param){
			string key = "";
			if(!param.ItemNumId.Equals("") && !param.SkuId.Equals("")){
				key = param.ItemNumId + ";" + param.SkuId;
			}else if(param.ItemNumId.Equals("")){
				key = param.SkuId;
			}else if(param.SkuId.Equals("")){
				key = param.ItemNumId;
			}	
			return key;
		}

        /// <summary>
        /// 获取商品活动价格,第一个活动
		/// 此方法只用于小广。暂调用此方法。
		/// 不推荐使用，套餐时该过程不准确
        /// </summary>
        /// <returns></returns>
        public double GetPromotionPrice(PromotionParam param = null) {

            // Returns the first promotion with a positive Price whose Type is neither MJS nor TJB.
            // It checks the cached entry for param first, then PromotionItem, and returns 0 when
            // neither has one.
            String key;
            if (param != null) {
                key = _assemblePromKey(param);
                if (PromotionDict.ContainsKey(key)) {
                    foreach (UMPPromotionInfo promotionInfo in PromotionDict[key].promotion)
                    {
                        if (promotionInfo.Price > 0 && promotionInfo.Type != UMPPromotionInfo.PromotionType.MJS && promotionInfo.Type != UMPPromotionInfo.PromotionType.TJB)
                        {
                            return promotionInfo.Price;
                        }
                    }
                }
            }
            if (PromotionItem != null)
            {
                foreach (UMPPromotionInfo promotionInfo in PromotionItem.promotion)
                {
                    if (promotionInfo.Price > 0 && promotionInfo.Type != UMPPromotionInfo.PromotionType.MJS && promotionInfo.Type != UMPPromotionInfo.PromotionType.TJB)
                    {
                        return promotionInfo.Price;
                    }
                }
            }
            return 0;
        }
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt,  
            String description, Object context, Dictionary<String, Object> auctionResult)
        {
            switch (reqType)
            {
                case TaoApiRequestType.TAOAPITYPE_ITEMMULTIPROM:
                    if (resultInt == TbResultCode.SUCCESS)
                    {
			
                        PromotionItem = (PromotionItem)auctionResult["resultData"];
						var PromItem = (PromotionItem)auctionResult["resultData"];
						if(context is ContextClass){
							PromotionDict[(context as ContextClass).Identity] = PromItem;
						}
                    }
					// The context is unwrapped on failure too, so base observers get the caller's
					// object rather than the ContextClass.
					if(context is ContextClass){
						context = (context as ContextClass).mContext;
					}
                    break;
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
		
		private class ContextClass{
			public object mContext;
 		    public string Identity;	
		}
    }
}
