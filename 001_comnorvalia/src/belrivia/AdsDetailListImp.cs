/*
 * Wraps a remote paged data provider for advertisement detail lists. The constructor builds the
 * provider around an AdvertiseDetailConnHelper and registers this object as its observer. Callers
 * put pid, type and page size into one shared AdsDetailListParam before asking for data. Fetch,
 * refresh and fetch-more only start requests and return a waiting code. Loaded items and paging
 * are read later through GetSourceList and GetPageInfo, after the provider has answered through
 * AsyncDataCallback.
 */
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.belrivia;
using com.norvalia.datacache;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class AdsDetailListImp : BaseBusiness, IAdsDetailList
    {
        /// <summary>
        /// Shared request parameters. SetPageSize, SetPidType and RefreshData write into this
        /// object, while SetParams and clear replace it outright.
        /// </summary>
        private AdsDetailListParam m_AdsDetailListParam = new AdsDetailListParam();
        public TBRemoteDataProvider DataProvider_AdvertiseItemList;

        public AdsDetailListImp()
        {
            DataProvider_AdvertiseItemList = new TBRemoteDataProvider(new AdvertiseDetailConnHelper());
            // Registering here lets the provider report finished requests back to this object's
            // AsyncDataCallback.
            DataProvider_AdvertiseItemList.registerObserver(this);
        }

        public virtual TbResultCode Init()
        {
            return TbResultCode.RESULT_OK;
        }

        public void clear()
        {
            if (DataProvider_AdvertiseItemList != null)
            {
                DataProvider_AdvertiseItemList.clearData();
            }
            // A fresh param object drops the old pid, type and page size. The provider only
            // receives the new object once SetPidType hands it over.
            m_AdsDetailListParam = new AdsDetailListParam();
        }

        public virtual TbResultCode shutdown()
        {
            // After this, GetSourceList returns null, GetPageInfo returns zero paging, and the
            // fetch methods return RESULT_NODATAPROVIDER.
            DataProvider_AdvertiseItemList = null;
            return TbResultCode.RESULT_OK;
        }

        public List<object> GetSourceList()
        {
            if (DataProvider_AdvertiseItemList != null)
            {
                return DataProvider_AdvertiseItemList.getData();
            }
            return null;
        }

        public PageInfo GetPageInfo()
        {
            if (DataProvider_AdvertiseItemList == null)
            {
                // Zero-filled paging stands in for a provider that has been shut down.
                return new PageInfo(0, 0, 0);
            }

            return DataProvider_AdvertiseItemList.getPageInfo();
        }

        public void SetPageSize(int pageSize)
        {
            m_AdsDetailListParam.m_PageSize = pageSize;
        }

        public override void SetParams(BaseParam param)
        {
            m_AdsDetailListParam = param as AdsDetailListParam;
        }

        public BaseParam GetParams()
        {
            return m_AdsDetailListParam;
        }

        public void SetPidType(string pid, string type = "0")
        {
            m_AdsDetailListParam.m_Pid = pid;
            m_AdsDetailListParam.m_Type = type;
            // The provider gets the parameters here; its FetchData call below only passes a page
            // size and a context.
            DataProvider_AdvertiseItemList.setParam(m_AdsDetailListParam);
        }

        public TbResultCode FetchData(int pageSize = 0, object context = null)
        {
            // Fetching the first data and refreshing both go through RefreshData, so they behave
            // the same.
            return RefreshData(pageSize, context);
        }

        public TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            // A zero or negative page size keeps the stored one. For example, RefreshData(20)
            // stores 20, and a later RefreshData() reuses 20.
            if (pageSize > 0)
            {
                m_AdsDetailListParam.m_PageSize = pageSize;
            }

            if (DataProvider_AdvertiseItemList == null)
            {
                return TbResultCode.RESULT_NODATAPROVIDER;
            }

            DataProvider_AdvertiseItemList.FetchData(m_AdsDetailListParam.m_PageSize, context);

            // The request is asynchronous, so the waiting code only means it was started; results
            // arrive through AsyncDataCallback.
            return TbResultCode.RESULT_WAITING_RESPONSE;
        }

        public TbResultCode FetchMore(object context = null)
        {
            if (DataProvider_AdvertiseItemList == null)
            {
                return TbResultCode.RESULT_NODATAPROVIDER;
            }

            DataProvider_AdvertiseItemList.FetchMore(context);

            return TbResultCode.RESULT_WAITING_RESPONSE;
        }

        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            // Attaches the provider's event handler before the base class dispatches the callback.
            HandleTBEvent += DataProvider_AdvertiseItemList.handleTBEvent;

            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }
    }
}
