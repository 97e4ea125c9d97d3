/*
 * Wraps one remote data provider that loads advertisement data, with caching turned off.
 * Parameters reach the provider through SetParams or SetAreaCode, and the area code also serves as
 * the provider's cache key. FetchData and RefreshData only start a request and return
 * RESULT_ASYNC_CALL. Results arrive later through AsyncDataCallback and are read back with
 * GetSourceList. The constructor registers this object as the provider's observer, and shutdown
 * drops the provider; after that only GetSourceList checks for a null provider.
 */
namespace com.norvalia.belrivia
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Security.Cryptography;


    using com.norvalia.common;
    using com.norvalia.datacache;

    public class AdvertiseImp : BaseBusiness,IAdvertise
    {
        /// <summary>
        /// Starts as an empty parameter set, so SetAreaCode can be called before SetParams.
        /// </summary>
        private AdvertiseParam m_AdsParam = new AdvertiseParam();

        public TBRemoteDataProvider DataProvider_AdvertiseItemBrief;

        public AdvertiseImp()
        {
            DataProvider_AdvertiseItemBrief = new TBRemoteDataProvider(new com.norvalia.communication.AdvertiseConnHelper());
            DataProvider_AdvertiseItemBrief.CacheMode = new DataProviderCacheMode(DataProvider_AdvertiseItemBrief, DataCacheType.DCT_NONE_CACHE, "", false);
            DataProvider_AdvertiseItemBrief.registerObserver(this);
            SetCacheType(DataCacheType.DCT_NONE_CACHE);

        }

        public override void SetParams(BaseParam param)
        {
            // param must be an AdvertiseParam: the as-cast yields null for any other type, and the
            // next line then throws NullReferenceException.
            m_AdsParam = param as AdvertiseParam;
            DataProvider_AdvertiseItemBrief.CacheMode.CacheKey = m_AdsParam.m_AreaCodes;
            DataProvider_AdvertiseItemBrief.setParam(m_AdsParam);
        }
        //获取param
        public BaseParam GetParams()
        {
            return m_AdsParam;
        }

        public virtual TbResultCode Init()
        {
            return TbResultCode.RESULT_OK;
        }

        public virtual TbResultCode shutdown()
        {
            DataProvider_AdvertiseItemBrief = null;
            return TbResultCode.RESULT_OK;
        }
        
        public List<Object> GetSourceList()
        {
            if (DataProvider_AdvertiseItemBrief != null)
            {
                return DataProvider_AdvertiseItemBrief.getData();
            }
            return null;
        }

        public void SetAreaCode(string areaCode)
        {
            m_AdsParam.m_AreaCodes = areaCode;
            DataProvider_AdvertiseItemBrief.CacheMode.CacheKey = areaCode;
            DataProvider_AdvertiseItemBrief.setParam(m_AdsParam);
        }
        
	    public TbResultCode FetchData(int pageSize=0, object context=null) {
	        DataProvider_AdvertiseItemBrief.FetchData(pageSize, context);
	        return TbResultCode.RESULT_ASYNC_CALL;
	    }
	
	    public TbResultCode RefreshData(int pageSize=0, object context=null) {
	        DataProvider_AdvertiseItemBrief.RefreshData(pageSize, context);
	        return TbResultCode.RESULT_ASYNC_CALL;
	    }
	
	    public TbResultCode FetchMore(object context=null) {
	        // no nothing since ad don't fetch more data
	        return TbResultCode.RESULT_ASYNC_CALL;
	    }

        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, String desc, object context)
        {
            // Attached before the base callback runs, so the provider's handler is already
            // subscribed while base processing happens.
            this.HandleTBEvent += DataProvider_AdvertiseItemBrief.handleTBEvent;
            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }
    }
   
}
