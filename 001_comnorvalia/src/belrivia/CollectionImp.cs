/*
 * Loads and edits the signed-in user's item and shop collection lists. Two TBRemoteDataProvider
 * instances, one per list, page data from the server, and m_CollectionType selects which one the
 * generic RefreshData, FetchMore, GetSourceList and GetTotalItemsCount calls act on. Every
 * refresh, fetch, add or delete call also switches that type. Add and delete calls reuse one
 * lazily built ApiRequest per operation, register this object as observer before sending, and
 * unregister when the matching callback arrives. The public request calls return
 * RESULTCODE_COMM_ON_CONNECTING at once; the outcome arrives later through the overridden
 * callbacks and HandleTBEvent.
 */
using System.Collections.Generic;

using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
	public class CollectionImp : BaseBusiness
	{
        /// <summary>
        /// Public and nullable: clear sets it to null, and _getSelectedList rebuilds it on the next
        /// refresh, fetch or GetSourceList.
        /// </summary>
        public TBRemoteDataProvider DataProvider_AuctionCollectionList;

        public TBRemoteDataProvider DataProvider_ShopCollectionList;

        /// <summary>
        /// The provider picked by the most recent _RefreshCollection or _FetchCollectionMore call.
        /// </summary>
        private TBRemoteDataProvider selectedCollectionList;

        /// <summary>
        /// Created on first use by the matching Add or Delete call and reused afterwards; only the
        /// API parameter changes between sends.
        /// </summary>
        private ApiRequest m_AddAuctionCollectionReq;
        private ApiRequest m_AddShopCollectionReq;

        private ApiRequest m_DelAuctionCollectionReq;
        private ApiRequest m_DelShopCollectionReq;

        /// <summary>
        /// While CT_INVALID, RefreshData and FetchMore fall back to the item list, GetSourceList
        /// returns null and GetTotalItemsCount returns 0.
        /// </summary>
        private CollectionType m_CollectionType = CollectionType.CT_INVALID;

        //宝贝每页显示数量
        private int m_pageSize_Auction = BusinessConfigRes.PageSize;
        //店铺每页显示数量
        private int m_pageSize_Shop = BusinessConfigRes.PageSize;

        /// <summary>
        /// Registering as observer on both providers makes their results come back through
        /// AsyncDataCallback below.
        /// </summary>
        public CollectionImp() 
        {
            this.DataProvider_AuctionCollectionList = new TBRemoteDataProvider(
                new GetCollectionConnHelper(
                CommonRes.REQTYPE_GETAUCTIONCOLLECTIONS)
                );
            this.DataProvider_AuctionCollectionList.registerObserver(this);

            this.DataProvider_ShopCollectionList = new TBRemoteDataProvider(
                new GetCollectionConnHelper(
                CommonRes.REQTYPE_GETSHOPCOLLECTIONS)
                );
            this.DataProvider_ShopCollectionList.registerObserver(this);
        }

        //设定收藏类型：-1：非法型；1：宝贝收藏；2：店铺收藏
        public void SetCollectionType(CollectionType type)
        {
            m_CollectionType = type;
        }

        /*since we do not have indicator here, simply treate them same calling all*/
        #region inherited BaseBusiness member
        public TbResultCode FetchData(int pageSize = 0, object context = null)
        {
            // Identical to RefreshData: the server list is always reloaded from the first page.
            return RefreshData(pageSize, context);
        }

        public TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            switch (m_CollectionType)
            {
                 case CollectionType.CT_AUCTION:
                    // RefreshAuctionCollection takes context first and pageSize second, the
                    // reverse of this method's parameters.
                    return RefreshAuctionCollection(context, pageSize);
                 case CollectionType.CT_SHOP:
                    return RefreshShopCollection(context, pageSize);
                 default:
                    return RefreshAuctionCollection(context, pageSize);
            }
        }

        public TbResultCode FetchMore(object context = null)
        {
            switch (m_CollectionType)
            {
                case CollectionType.CT_AUCTION:
                    return FetchAuctionCollectionMore(context);
                case CollectionType.CT_SHOP:
                    return FetchShopCollectionMore(context);
                default:
                    // With no valid type this reloads the item list instead of loading a next
                    // page, keeping the stored page size because none is passed.
                    return RefreshAuctionCollection(context);
            }
        }

        public List<object> GetSourceList()
        {
            // For CT_AUCTION or CT_SHOP this never yields null, because _getSelectedList rebuilds
            // a provider dropped by clear; such a rebuilt provider returns its fresh data.
            return _getSelectedList(m_CollectionType) == null ? null : _getSelectedList(m_CollectionType).getData(); 
        }

        public int GetTotalItemsCount()
        {
            switch (m_CollectionType)
            {
                case CollectionType.CT_AUCTION:
                    // GetAuctionPageInfo and GetShopPageInfo use the provider fields without a
                    // null check, so this must not run after clear until a refresh has rebuilt the
                    // provider.
                    return GetAuctionPageInfo().unitCount;
                case CollectionType.CT_SHOP:
                    return GetShopPageInfo().unitCount;
                default:
                    return 0;
            }
        }
        #endregion

        #region 宝贝收藏接口，调用之前需要保证用户已登陆

        /// <summary>
        /// 刷新用户的宝贝收藏列表（重新从服务器拉取）
        /// </summary>
        public TbResultCode RefreshAuctionCollection(object context = null, int pageSize = 0)
        {
            // A positive size is stored and reused by later refreshes; 0 or less keeps the last
            // one. Example: RefreshAuctionCollection(null, 20) followed by
            // RefreshAuctionCollection() still asks for 20 per page.
            if (pageSize > 0)
            {
                m_pageSize_Auction = pageSize;
            }

            // The result is ignored. For CT_AUCTION, _getSelectedList never returns null, so
            // _RefreshCollection cannot reach its failure branch.
            _RefreshCollection(CollectionType.CT_AUCTION, context);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        /// <summary>
        /// 加载用户的宝贝收藏列表更多（宝贝收藏采取多页加载方式）
        /// </summary>
        public TbResultCode FetchAuctionCollectionMore(object context = null)
        {
            // Same as the refresh: the item list always exists after _getSelectedList, so
            // ON_CONNECTING is returned unconditionally.
            _FetchCollectionMore(CollectionType.CT_AUCTION, context);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        #endregion

        #region 店铺收藏接口，调用之前需要保证用户已登陆

        /// <summary>
        /// 刷新用户的店铺收藏列表（重新从服务器拉取）
        /// </summary>
        public TbResultCode RefreshShopCollection(object context = null, int pageSize = 0)
        {
            // Same size rule as the item list, kept separately in m_pageSize_Shop.
            if (pageSize > 0)
            {
                m_pageSize_Shop = pageSize;
            }

            _RefreshCollection(CollectionType.CT_SHOP, context);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        /// <summary>
        /// 加载用户的店铺收藏列表更多（店铺收藏采取多页加载方式）
        /// </summary>
        public TbResultCode FetchShopCollectionMore(object context = null)
        {
            // Switches the active type to shop as a side effect, like every call in these regions.
            _FetchCollectionMore(CollectionType.CT_SHOP, context);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        #endregion

        #region 收藏列表数据获取函数
        /// <summary>
        /// 获取宝贝收藏列表数据
        /// </summary>
        public List<object> getAuctionList()
        {
            // Unlike GetSourceList, this returns null after clear instead of rebuilding the
            // provider.
            return DataProvider_AuctionCollectionList == null ? null : DataProvider_AuctionCollectionList.getData();
        }

        /// <summary>
        /// 获取店铺收藏列表数据
        /// </summary>
        public List<object> getShopList()
        {
            return DataProvider_ShopCollectionList == null ? null : DataProvider_ShopCollectionList.getData();
        }
        #endregion

        #region 结果PageInfo获取函数
        public PageInfo GetAuctionPageInfo()
        {
            // Throws NullReferenceException if clear has nulled the provider and nothing has
            // rebuilt it.
            return DataProvider_AuctionCollectionList.getPageInfo();
        }

        public PageInfo GetShopPageInfo()
        {
            return DataProvider_ShopCollectionList.getPageInfo();
        }
        
        #endregion

        #region 添加及删除宝贝及店铺收藏

        /// <summary>
        /// 收藏某个宝贝
        /// </summary>
        /// <param name="itemNumId">
        /// 宝贝Id
        /// </param>
        public TbResultCode AddAuctionCollection(string itemNumId, object context = null)
        {
            // Switching the type here changes which list later generic calls such as GetSourceList
            // act on.
            m_CollectionType = CollectionType.CT_AUCTION;

            if (m_AddAuctionCollectionReq == null)
            {
                m_AddAuctionCollectionReq = new ApiRequest(
                    new AddOrDelCollectionConnHelper(CommonRes.REQTYPE_ADDOREDITAUCTIONSCOLLECTIONS));
            }

            // Overwrites the id from the previous send on the shared request object.
            m_AddAuctionCollectionReq.setMtopApiParams("itemNumId", itemNumId);
            // Registered before every send and removed in AsyncRequestCallback when the answer for
            // this request type arrives.
            m_AddAuctionCollectionReq.registerObserver(this);
            m_AddAuctionCollectionReq.SendApiRequest(context);

            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        /// <summary>
        /// 收藏某个店铺
        /// </summary>
        /// <param name="shopId">
        /// 店铺Id
        /// </param>
        public TbResultCode AddShopCollection(string shopId, object context = null)
        {
            // Same pattern as AddAuctionCollection, keyed by shop id and switching the active list
            // to shops.
            m_CollectionType = CollectionType.CT_SHOP;

            if(m_AddShopCollectionReq == null)
            {
                m_AddShopCollectionReq = new ApiRequest(
                    new AddOrDelCollectionConnHelper(CommonRes.REQTYPE_ADDOREDITSHOPSCOLLECTIONS)); 
            }

            m_AddShopCollectionReq.setMtopApiParams("shopId", shopId);
            m_AddShopCollectionReq.registerObserver(this);
            m_AddShopCollectionReq.SendApiRequest(context);

            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        /// <summary>
        /// 删除某个宝贝收藏
        /// </summary>
        /// <param name="infoId">
        /// 收藏宝贝Id
        /// </param>
        public TbResultCode DelAuctionCollection(string infoId, object context = null)
        {
            // Deletes by the collection entry's infoId, not by the item's numeric id that was used
            // to add it.
            m_CollectionType = CollectionType.CT_AUCTION;

            if (m_DelAuctionCollectionReq == null)
            {
                m_DelAuctionCollectionReq = new ApiRequest(
                    new AddOrDelCollectionConnHelper(CommonRes.REQTYPE_DELETEAUCTIONSCOLLECTIONS));
            }

            m_DelAuctionCollectionReq.setMtopApiParams("infoId", infoId);
            m_DelAuctionCollectionReq.registerObserver(this);
            m_DelAuctionCollectionReq.SendApiRequest(context);

            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        /// <summary>
        /// 删除某个店铺收藏
        /// </summary>
        /// <param name="infoId">
        /// 收藏店铺Id
        /// </param>
        public TbResultCode DelShopCollection(string infoId, object context = null)
        {
            // Same as DelAuctionCollection for the shop list, also keyed by infoId.
            m_CollectionType = CollectionType.CT_SHOP;

            if (m_DelShopCollectionReq == null)
            {
                m_DelShopCollectionReq = new ApiRequest(
                    new AddOrDelCollectionConnHelper(CommonRes.REQTYPE_DELETESHOPSCOLLECTIONS));
            }

            m_DelShopCollectionReq.setMtopApiParams("infoId", infoId);
            m_DelShopCollectionReq.registerObserver(this);
            m_DelShopCollectionReq.SendApiRequest(context);

            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }
        #endregion

        
        /// <summary>
        /// Empties both providers and drops them. The public fields stay null until
        /// _getSelectedList builds and registers new providers, while getAuctionList, getShopList
        /// and the page-info getters do not rebuild them.
        /// </summary>
        public void clear()
        {
            if (DataProvider_AuctionCollectionList != null)
            {
                DataProvider_AuctionCollectionList.clearData();
            }
            DataProvider_AuctionCollectionList = null;

            if (this.DataProvider_ShopCollectionList != null)
            {
                DataProvider_ShopCollectionList.clearData();
            }
            DataProvider_ShopCollectionList = null;
        }

        /// <summary>
        /// Lazily recreates a provider that clear removed and registers this object on it, so every
        /// provider it returns reports back through AsyncDataCallback. Returns null only for
        /// CT_INVALID.
        /// </summary>
        private TBRemoteDataProvider _getSelectedList(CollectionType colType)
        {
            switch (colType)
            {
                case CollectionType.CT_AUCTION:
                    {
                        if (DataProvider_AuctionCollectionList == null)
                        {
                            DataProvider_AuctionCollectionList = new TBRemoteDataProvider(
                                new GetCollectionConnHelper(CommonRes.REQTYPE_GETAUCTIONCOLLECTIONS)
                                );
                            DataProvider_AuctionCollectionList.registerObserver(this);
                        }
                        return DataProvider_AuctionCollectionList;
                    }
                case CollectionType.CT_SHOP:
                    {
                        if (DataProvider_ShopCollectionList == null)
                        {
                            DataProvider_ShopCollectionList = new TBRemoteDataProvider(
                                new GetCollectionConnHelper(CommonRes.REQTYPE_GETSHOPCOLLECTIONS)
                                );
                            DataProvider_ShopCollectionList.registerObserver(this);
                        }
                        return DataProvider_ShopCollectionList;
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Unknown types use the item list's page size, matching the item-list fallback in
        /// RefreshData.
        /// </summary>
        private int _getSelectedPageSize(CollectionType colType)
        {
            switch (colType)
            {
                case CollectionType.CT_AUCTION:
                    {
                        return m_pageSize_Auction;
                    }
                case CollectionType.CT_SHOP:
                    {
                        return m_pageSize_Shop;
                    }
                default:
                    {
                        return m_pageSize_Auction;
                    }
            }
        }
        /// <summary>
        /// Records the type first so the generic getters follow the list being refreshed.
        /// UNKNOWN_CONTENT is returned only when the type is CT_INVALID.
        /// </summary>
        private TbResultCode _RefreshCollection(CollectionType colType, object context)
        {
            m_CollectionType = colType;

            selectedCollectionList = _getSelectedList(colType);
            if (selectedCollectionList == null)
            {
                return TbResultCode.RESULTCODE_UNKNOWN_CONTENT;
            }

            selectedCollectionList.RefreshData(_getSelectedPageSize(colType));

            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        /// <summary>
        /// Same selection as _RefreshCollection, but asks the provider for its next page instead of
        /// reloading.
        /// </summary>
        private TbResultCode _FetchCollectionMore(CollectionType colType, object context)
        {
            m_CollectionType = colType;

            selectedCollectionList = _getSelectedList(colType);
            if (selectedCollectionList == null)
            {
                return TbResultCode.RESULTCODE_UNKNOWN_CONTENT;
            }

            selectedCollectionList.FetchMore(context);

            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        /// <summary>
        /// Subscribes the list's own handler before the base raises the event, so the provider
        /// receives its result through HandleTBEvent. Because of the duplicate check in the add
        /// accessor, the second and later callbacks for the same provider add nothing.
        /// </summary>
        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            switch (reqType)
            {
                case CommonRes.REQTYPE_GETAUCTIONCOLLECTIONS:
                    if (DataProvider_AuctionCollectionList != null)
                    {
                        this.HandleTBEvent += DataProvider_AuctionCollectionList.handleTBEvent;
                    }
                    break;

                case CommonRes.REQTYPE_GETSHOPCOLLECTIONS:
                    if (DataProvider_ShopCollectionList != null)
                    {
                        this.HandleTBEvent += DataProvider_ShopCollectionList.handleTBEvent;
                    }
                    break;

                default:
                    break;
            }

            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }

        /// <summary>
        /// Unregisters from the finished add or delete request so the next send starts with one
        /// registration, then lets the base turn the result into an event.
        /// </summary>
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            switch (reqType)
            {
                case CommonRes.REQTYPE_ADDOREDITAUCTIONSCOLLECTIONS:
                    if (m_AddAuctionCollectionReq != null)
                    {
                        m_AddAuctionCollectionReq.removeObserver(this);
                    }
                    break;

                case CommonRes.REQTYPE_ADDOREDITSHOPSCOLLECTIONS:
                    if (m_AddShopCollectionReq != null)
                    {
                        m_AddShopCollectionReq.removeObserver(this);
                    }
                    break;

                case CommonRes.REQTYPE_DELETEAUCTIONSCOLLECTIONS:
                    if (m_DelAuctionCollectionReq != null)
                    {
                        m_DelAuctionCollectionReq.removeObserver(this);
                    }
                    break;

                case CommonRes.REQTYPE_DELETESHOPSCOLLECTIONS:
                    if (m_DelShopCollectionReq != null)
                    {
                        m_DelShopCollectionReq.removeObserver(this);
                    }
                    break;

                default:
                    break;
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
	}
}
