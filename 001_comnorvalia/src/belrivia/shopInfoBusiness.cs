/*
 * Fetches shop information for a seller id and keeps the last successful result in ShopInfoItem.
 * The callback sets it before the base class notifies observers.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
	public class ShopInfoBusiness: BaseBusiness
    {
        private ApiRequest m_GetShopInfoReq= null;

		public ShopInfoItem ShopInfoItem;

        public ShopInfoBusiness() : base()
        {

        }

        public TbResultCode FetchData(string sellerId, Object context = null)
        {
            // The request is created on first use and then reused. Registering on each call
            // matches the removal in the callback.
            if (null == m_GetShopInfoReq)
            {
                m_GetShopInfoReq = new ApiRequest(new GetShopInfoConnHelper());
            }
            m_GetShopInfoReq.setMtopApiParams("sellerId", sellerId);
            m_GetShopInfoReq.registerObserver(this);
            m_GetShopInfoReq.SendApiRequest(context);
            return TbResultCode.PENDING;

        }

       
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt,
            String description, Object context, Dictionary<String, Object> auctionResult)
        {
            switch (reqType)
            {
				case TaoApiRequestType.TAOAPITYPE_SHOPINFO:

					// Unregisters on every reply of this type, so a further FetchData registers
					// again. A failure leaves ShopInfoItem unchanged.
					if (null != m_GetShopInfoReq) {
						m_GetShopInfoReq.removeObserver(this);
					}
					if(resultInt == TbResultCode.SUCCESS){
					    //ShopInfoItem 和错误码 
						ShopInfoItem = (ShopInfoItem)auctionResult["resultData"];
					}
                 
				
                break;
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
