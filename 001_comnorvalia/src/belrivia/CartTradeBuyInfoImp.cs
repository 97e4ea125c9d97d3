/*
 * Sends a cart checkout request that turns selected cart ids into a pending order, then keeps the
 * parsed result. FetchData builds the parameters from the object given to SetParams, sends the
 * request asynchronously and returns RESULT_ASYNC at once. AsyncRequestCallback later detaches
 * this observer, copies the reply's "resultData" into TradeBuyInfoItem on success and forwards the
 * callback to the base class. SetParams must be called first with a CartTradeBuyInfoParam; any
 * other type leaves m_Params null.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;


namespace com.norvalia.belrivia
{
    /// <summary>
    /// 购物车生成预订单
    /// </summary>
    public class CartTradeBuyInfoImp : BaseBusiness
    {
        /// <summary>
        /// Replaced only on a successful callback. If the result is not a CartTradeBuyInfoItem, the
        /// as-cast sets this to null.
        /// </summary>
        public CartTradeBuyInfoItem TradeBuyInfoItem = new CartTradeBuyInfoItem();

        private ApiRequest m_CartTradeBuyInfoReq = null;
        private CartTradeBuyInfoParam m_Params = new CartTradeBuyInfoParam();

        public override void SetParams( BaseParam param )
        {
            this.m_Params = param as CartTradeBuyInfoParam;
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode FetchData( object context = null )
        {
            if ( m_CartTradeBuyInfoReq == null )
            {
                // Created once and reused, so parameters from a previous fetch persist unless they
                // are overwritten or removed.
                m_CartTradeBuyInfoReq = new ApiRequest( new CartTradeBuyInfoConnHelper() );
            }

            m_CartTradeBuyInfoReq.setMtopApiParams( "sid", LoginImp.GetSID() );
            string cartids = "";
            foreach ( string s in this.m_Params.CartIds )
            {
                cartids += s + ",";
            }

            // Drops the trailing comma, so ids "a" and "b" give "a,b," and then "a,b". CartIds
            // must hold at least one id, because an empty list makes Substring(0, -1) throw
            // ArgumentOutOfRangeException.
            cartids = cartids.Substring( 0, cartids.Length - 1 );
            m_CartTradeBuyInfoReq.setMtopApiParams( "cartIds", cartids );
            m_CartTradeBuyInfoReq.setMtopApiParams( "addressId", this.m_Params.AddressId );

            // Removed first so that a cartType from an earlier fetch is not reused. It is then
            // sent only when non-zero.
            m_CartTradeBuyInfoReq.removeMtopParam( "cartType" );
            if ( !this.m_Params.CartType.Equals( 0 ) )
                m_CartTradeBuyInfoReq.setMtopApiParams( "cartType", this.m_Params.CartType );

            // Registered on every fetch and removed again in the callback.
            m_CartTradeBuyInfoReq.registerObserver( this );
            m_CartTradeBuyInfoReq.SendApiRequest( context, ReqPriority.MESS_PRI_AS_ONCE );

            return TbResultCode.RESULT_ASYNC;
        }

        /// <summary>
        /// 购物车生成预订单返回
        /// </summary>
        /// <param name="reqType"></param>
        /// <param name="resultInt"></param>
        /// <param name="description"></param>
        /// <param name="context"></param>
        /// <param name="auctionResult"></param>
        public override void AsyncRequestCallback( int reqType, TbResultCode resultInt, string description,
                                                    object context, Dictionary<string, object> auctionResult )
        {
            switch ( reqType )
            {
                case CommandID.DO_CART_TRADEBUY:
                    if ( m_CartTradeBuyInfoReq != null )
                    {
                        m_CartTradeBuyInfoReq.removeObserver( this );
                    }

                    if ( resultInt == TbResultCode.RESULT_OK )
                    {
                        this.TradeBuyInfoItem = auctionResult["resultData"] as CartTradeBuyInfoItem;
                    }
                    break;
                default:
                    break;
            }
            base.AsyncRequestCallback( reqType, resultInt, description, context, auctionResult );
        }
    }
}
