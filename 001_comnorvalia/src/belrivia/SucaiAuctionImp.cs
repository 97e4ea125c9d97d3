/*
 * Pages through an auction list from one TBRemoteDataProvider built with SucaiAuctionConnHelper,
 * driven by a SucaiAuctionParam holding user name, tag name and page size. Each setter pushes the
 * same parameter object back to the provider with setParam, and FetchData and RefreshData pass its
 * page size along. Request calls return RESULTCODE_COMM_ON_CONNECTING at once. When the provider
 * answers, AsyncDataCallback subscribes the provider's own handler before the base raises the
 * event.
 */
using System.Collections.Generic;

using com.norvalia.common;
using com.norvalia.datacache;
using com.norvalia.communication;

using System.Windows.Controls;
using System.Windows;

namespace com.norvalia.belrivia
{
    public class SucaiAuctionImp : BaseBusiness
    {
        public TBRemoteDataProvider DataProvider_SucaiAuction;

        /// <summary>
        /// Default parameters, used until SetParams replaces the object.
        /// </summary>
        private SucaiAuctionParam  m_SucaiParam = new SucaiAuctionParam();

        public SucaiAuctionImp()
        {
            this.DataProvider_SucaiAuction = new TBRemoteDataProvider(new SucaiAuctionConnHelper());
            this.DataProvider_SucaiAuction.registerObserver(this);
        }

        public override void SetParams(BaseParam param)
        {
            // The as-cast yields null for any other BaseParam type, after which SetUserName,
            // SetTagName, FetchData and RefreshData would throw, so callers must pass a
            // SucaiAuctionParam.
            this.m_SucaiParam = param as SucaiAuctionParam;
            this.DataProvider_SucaiAuction.setParam(this.m_SucaiParam);
            return;
        }

        public BaseParam GetParams()
        {
            return this.m_SucaiParam;
        }

        public virtual TbResultCode Init()
        {
            return TbResultCode.RESULTCODE_SUCCESS;
        }

        public virtual TbResultCode shutdown()
        {
            // After shutdown only GetSourceList and resetData check for null; the other request
            // and setter calls must not be used.
            this.DataProvider_SucaiAuction = null;
            return TbResultCode.RESULTCODE_SUCCESS;
        }

        public List<object> GetSourceList()
        {
            if (this.DataProvider_SucaiAuction != null)
            {
                return this.DataProvider_SucaiAuction.getData();
            }
            return null;
        }

        public void SetUserName(string userName)
        {
            this.m_SucaiParam.m_UserName = userName;
            this.DataProvider_SucaiAuction.setParam(this.m_SucaiParam);
        }

        public void SetTagName(string tagName)
        {
            this.m_SucaiParam.m_TagName = tagName;
            this.DataProvider_SucaiAuction.setParam(this.m_SucaiParam);
        }

        /// <summary>
        /// Empties the provider's cached data but keeps the provider and the current parameters.
        /// </summary>
        public TbResultCode resetData(bool isAll = true)
        {
            if (this.DataProvider_SucaiAuction != null)
            {
                this.DataProvider_SucaiAuction.clearData();
            }
            return TbResultCode.RESULTCODE_SUCCESS;
        }

        public TbResultCode FetchData(int pageSize=0, object context = null)
        {
            // Stored in the shared parameter object, so the size carries over to later FetchData
            // and RefreshData calls.
            if (pageSize > 0) {
                this.m_SucaiParam.m_PageSize = pageSize;
            }

            this.DataProvider_SucaiAuction.FetchData(this.m_SucaiParam.m_PageSize, context);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        public virtual TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            if (pageSize > 0)
            {
                this.m_SucaiParam.m_PageSize = pageSize;
            }

            this.DataProvider_SucaiAuction.RefreshData(this.m_SucaiParam.m_PageSize, context);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }

        public TbResultCode FetchMore(object context = null)
        {
            this.DataProvider_SucaiAuction.FetchMore(context);
            return TbResultCode.RESULTCODE_COMM_ON_CONNECTING;
        }
        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            // Subscribing on every callback is harmless because the add accessor in BaseBusiness
            // ignores a handler already present.
            this.HandleTBEvent += this.DataProvider_SucaiAuction.handleTBEvent;
            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }
    }
}
