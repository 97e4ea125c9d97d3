/*
 * Sends five kinds of cart requests (add an item, delete items, change a quantity, move an item to
 * favourites, fetch the cart list) through five ApiRequest objects, one per kind, each created on
 * first use and reused afterwards. Each send method sets the session id and its own parameters,
 * registers this object as observer, sends with 3 as the second argument and returns RESULT_NULL
 * at once, so the real outcome only arrives later in AsyncRequestCallback. That callback keeps the
 * parsed cart list from a successful CART_LIST reply in CartAuctionItem and then passes every
 * reply, of any kind and result, to the base class. CancelCartRequest cancels the request object
 * of one kind if it has been created.
 */
using System;
using System.Collections.Generic;

using com.norvalia.common;
using com.norvalia.communication;

using Newtonsoft.Json.Linq;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 购物车业务
    /// </summary>
    public class CartBusiness : BaseBusiness
    {
        #region member var

        /// <summary>
        /// Each request field stays null until its send method first runs and is then reused for
        /// every later call of that kind, so a parameter set by an earlier call stays on the
        /// request unless it is removed or overwritten.
        /// </summary>
        private ApiRequest m_AddCartReq = null;                         //添加宝贝到购物车 请求指针
        private ApiRequest m_DelCartReq = null;                         //从购物车中删除宝贝 请求指针
        private ApiRequest m_UpdateCountReq = null;                     //更新购物车宝贝数量
        private ApiRequest m_AddFavCartReq = null;                      //购物车宝贝移到收藏
        private ApiRequest m_GetCartListReq = null;                     //获取购物车列表

        /// <summary>
        /// 购物车 API 请求类型
        /// </summary>
        public enum CartRequestType
        {
            /// <summary>
            /// These values only choose which request field CancelCartRequest cancels; replies are
            /// told apart by ApiRequest.ApiRequestType instead.
            /// </summary>
            AddCart = 0,    //添加宝贝到购物车
            DelCart,        //从购物车中删除宝贝
            UpdateCart,     //更新购物车宝贝数量
            AddFavCart,     //购物车宝贝移到收藏
            GetCartList     //获取购物车列表
        };

        /// <summary>
        /// Written only by AsyncRequestCallback on a successful CART_LIST reply; it is null before
        /// the first such reply, and a failed fetch leaves the previous list in place.
        /// </summary>
        public CartAuctionItem CartAuctionItem = null;  //购物车列表
        #endregion member var

        /// <summary>
        /// 取消购物车 API 请求
        /// </summary>
        /// <param name="requestType"></param>
        public void CancelCartRequest(CartRequestType requestType)
        {
            // A kind whose request object was never created is skipped, so cancelling before any
            // send of that kind does nothing.
            switch (requestType)
            {
                case CartRequestType.AddCart:
                    {
                        if (m_AddCartReq != null)
                        {
                            m_AddCartReq.Cancel();
                        }
                        break;
                    }
                case CartRequestType.DelCart:
                    {
                        if (m_DelCartReq != null)
                        {
                            m_DelCartReq.Cancel();
                        }
                        break;
                    }
                case CartRequestType.UpdateCart:
                    {
                        if (m_UpdateCountReq != null)
                        {
                            m_UpdateCountReq.Cancel();
                        }
                        break;
                    }
                case CartRequestType.AddFavCart:
                    {
                        if (m_AddFavCartReq != null)
                        {
                            m_AddFavCartReq.Cancel();
                        }
                        break;
                    }
                case CartRequestType.GetCartList:
                    {
                        if (m_GetCartListReq != null)
                        {
                            m_GetCartListReq.Cancel();
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// 添加宝贝到购物车
        /// </summary>
        /// <param name="param"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode AddAuctionCart(AddCartParam param, object context = null)
        {
            // Creating the request once means the same object, with its earlier parameters, serves
            // every add call.
            if (null == m_AddCartReq)
            {
                m_AddCartReq = new ApiRequest(new ModifyCartConnHelper((int)ApiRequest.ApiRequestType.ADD_CART));
            }


            // The session id is read on every call rather than stored, so the current login is
            // used each time.
            m_AddCartReq.setMtopApiParams("sid", LoginImp.GetSID());
            m_AddCartReq.setMtopApiParams("itemNumId", param.AuctionNumId);
            // Removing quantity before the conditional set keeps a quantity from an earlier call
            // from being sent when this call's Quantity is empty; Quantity must not be null, since
            // Equals is called on it.
            m_AddCartReq.removeMtopParam("quantity");
            if (!param.Quantity.Equals(""))
            {
                m_AddCartReq.setMtopApiParams("quantity", param.Quantity);
            }

            // SkuId is tested with IsNullOrEmpty, so a null and an empty SkuId both leave skuId
            // out of the request.
            m_AddCartReq.removeMtopParam("skuId");
            if (!string.IsNullOrEmpty(param.SkuId))
            {
                m_AddCartReq.setMtopApiParams("skuId", param.SkuId);
            }

            m_AddCartReq.setMtopApiParams("from", param.FromClient);

            // Registering this object routes the reply to AsyncRequestCallback below.
            m_AddCartReq.registerObserver(this);
            m_AddCartReq.SendApiRequest(context, 3);

            // RESULT_NULL only says the request was handed off; success or failure comes through
            // the callback.
            return TbResultCode.RESULT_NULL;
        }
        /// <summary>
        /// 从购物车中删除宝贝
        /// </summary>
        /// <param name="param"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode DelAuctionCart(DelCartParam param, object context = null)
        {
            if (null == m_DelCartReq)
            {
                m_DelCartReq = new ApiRequest(new ModifyCartConnHelper((int)ApiRequest.ApiRequestType.DEL_CART));
            }

            m_DelCartReq.setMtopApiParams("sid", LoginImp.GetSID());

            // itemNumId is optional here, and AuctionNumId must not be null because Equals is
            // called on it.
            m_DelCartReq.removeMtopParam("itemNumId");
            if (!param.AuctionNumId.Equals(""))
            {
                m_DelCartReq.setMtopApiParams("itemNumId", param.AuctionNumId);
            }

            // Joins the cart ids with commas and trims the last one: ["11","12"] builds "11,12,"
            // and becomes "11,12". An empty list leaves "" and cartId is still sent, as an empty
            // value; CartIds itself must not be null for the foreach.
            string sCartIds = "";
            foreach (string sId in param.CartIds)
            {
                sCartIds += sId + ",";
            }
            if (sCartIds.Length > 0)
            {
                sCartIds = sCartIds.Substring(0, sCartIds.Length - 1);
            }
            m_DelCartReq.setMtopApiParams("cartId", sCartIds);

            m_DelCartReq.registerObserver(this);
            m_DelCartReq.SendApiRequest(context, 3);

            return TbResultCode.RESULT_NULL;
        }
        /// <summary>
        /// 更新购物车宝贝数量
        /// </summary>
        /// <param name="param"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode UpdateAuctionCountCart(UpdateCartCountParam param, object context = null)
        {
            if (null == m_UpdateCountReq)
            {
                m_UpdateCountReq = new ApiRequest(new ModifyCartConnHelper((int)ApiRequest.ApiRequestType.UPDATE_CART));
            }

            // quantity and cartId are set on every call, so nothing from the previous update
            // survives for them.
            m_UpdateCountReq.setMtopApiParams("sid", LoginImp.GetSID());
            m_UpdateCountReq.setMtopApiParams("quantity", param.Quantity);
            m_UpdateCountReq.setMtopApiParams("cartId", param.CartId);

            // itemNumId is cleared first so an id from an earlier update is not resent when this
            // one has none.
            m_UpdateCountReq.removeMtopParam("itemNumId");
            if (!param.AuctionNumId.Equals(""))
            {
                m_UpdateCountReq.setMtopApiParams("itemNumId", param.AuctionNumId);
            }

            m_UpdateCountReq.registerObserver(this);
            m_UpdateCountReq.SendApiRequest(context, 3);

            return TbResultCode.RESULT_NULL;
        }
        /// <summary>
        /// 购物车宝贝移到收藏
        /// </summary>
        /// <param name="param"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode AddFavAuctionCart(AddFavCartParam param, object context = null)
        {
            if (null == m_AddFavCartReq)
            {
                m_AddFavCartReq = new ApiRequest(new ModifyCartConnHelper((int)ApiRequest.ApiRequestType.ADD_FAV_CART));
            }

            m_AddFavCartReq.setMtopApiParams("sid", LoginImp.GetSID());
            // cartId is always overwritten; only itemNumId is optional, handled the same way as in
            // the update call.
            m_AddFavCartReq.setMtopApiParams("cartId", param.CartId);

            m_AddFavCartReq.removeMtopParam("itemNumId");
            if (!param.AuctionNumId.Equals(""))
            {
                m_AddFavCartReq.setMtopApiParams("itemNumId", param.AuctionNumId);
            }

            m_AddFavCartReq.registerObserver(this);
            m_AddFavCartReq.SendApiRequest(context, 3);

            return TbResultCode.RESULT_NULL;
        }
        /// <summary>
        /// 获取购物车列表
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public TbResultCode FetchCartAuctionList(object context = null)
        {
            if (null == m_GetCartListReq)
            {
                m_GetCartListReq = new ApiRequest(new GetCartAuctionListConnHelper());
            }

            // The list request takes no parameter besides the session id.
            m_GetCartListReq.setMtopApiParams("sid", LoginImp.GetSID());

            m_GetCartListReq.registerObserver(this);
            m_GetCartListReq.SendApiRequest(context, 3);

            return TbResultCode.RESULT_NULL;
        }
        #region implement abstract class
        /// <summary>
        /// 异步请求返回
        /// </summary>
        /// <param name="reqType"></param>          请求类型
        /// <param name="resultInt"></param>        结果值
        /// <param name="description"></param>      描述
        /// <param name="context"></param>          上下文
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            // On any result other than RESULT_OK nothing is stored here, so CartAuctionItem keeps
            // its last value.
            if (resultInt == TbResultCode.RESULT_OK)
            {
                switch ((ApiRequest.ApiRequestType)reqType)
                {
                    case ApiRequest.ApiRequestType.CART_LIST:
                        {
                            // GetCartAuctionListConnHelper puts a CartAuctionItem under
                            // "resultData", which this cast depends on.
                            CartAuctionItem = (CartAuctionItem)auctionResult["resultData"];
                            break;
                        }
                }
            }

            // Runs after the assignment above, so CartAuctionItem is already updated when the base
            // handler is called.
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
        #endregion implement abstract class
    }
}
