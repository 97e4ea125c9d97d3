/*
 * Manages delivery addresses. The list is read through a remote data provider with a memory cache
 * keyed by the login nick. Addresses are created, edited, deleted or set as default through four
 * ApiRequests, each built on first use. Every write registers this object as observer just before
 * sending; a RESULT_OK reply unregisters it, drops the held list and deletes the provider's memory
 * cache for the current nick. Fetch results arrive in AsyncDataCallback, which stores them in
 * m_AddressList for GetSourceList and GetDefaultAddress. Every public request method returns
 * RESULT_UNDER_GOING at once, and outcomes reach observers through the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Text;

using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;


namespace com.norvalia.belrivia
{
    public class AddressImp : BaseBusiness
    {
        /// <summary>
        /// The cache mode is keyed by LoginImp.GetNick() as it stands at construction; the same
        /// call supplies the key again when the cache is deleted.
        /// </summary>
        public TBRemoteDataProvider DataProvider_AddressList;
        private ApiRequest m_CreateAddressReq = null;
        private ApiRequest m_DelAddressReq = null;
        private ApiRequest m_EditAddressReq = null;
        private ApiRequest m_SetDefaultAddressReq = null;

        /// <summary>
        /// Holds the last fetched list. It is set to null after any successful write and replaced,
        /// empty or filled, when a fetch completes.
        /// </summary>
        private List<Object> m_AddressList = new List<object>();

        public AddressImp()
        {
            DataProvider_AddressList = new TBRemoteDataProvider(new GetAddressConnHelper());
            DataProvider_AddressList.CacheMode = new DataProviderCacheMode(DataProvider_AddressList, DataCacheType.MEM_CACHE, LoginImp.GetNick());
            DataProvider_AddressList.registerObserver(this);
        }

        //*****************************************************************************
        //请求远端数据
        //*****************************************************************************
        public TbResultCode FetchData(int pageSize = 0, object context = null)
        {
            // Fetch and refresh both pass pageSize and context straight to the provider and report
            // RESULT_UNDER_GOING; the list arrives later through AsyncDataCallback.
            DataProvider_AddressList.FetchData(pageSize, context);
            return TbResultCode.RESULT_UNDER_GOING;
        }
        public TbResultCode RefreshData(int pageSize = 0, object context = null)
        {
            DataProvider_AddressList.RefreshData(pageSize, context);
            return TbResultCode.RESULT_UNDER_GOING;
        }

        //*****************************************************************************
        //获取已缓存的地址列表
        //*****************************************************************************
        public List<Object> GetSourceList()
        {
            // Returns the held reference itself, which is null after a successful write until the
            // next fetch completes.
            return m_AddressList;
        }

        /// <summary>
        /// 获取默认地址
        /// </summary>
        /// <returns></returns>
        public AddressListItem GetDefaultAddress()
        {
            // Returns the first item whose Status is 1, or null if no item has that status. When a
            // write has dropped the list, it is first reloaded synchronously from the provider.
            AddressListItem defalutItem = null;
            if (m_AddressList == null)
            {
                m_AddressList = DataProvider_AddressList.SyncFetchData(); // 将远端数据同步返回。
            }
            // The foreach casts every element to AddressListItem, so the list must hold only that
            // type.
            foreach (AddressListItem obj in m_AddressList)
            {
                if (obj.Status == 1)
                {
                    defalutItem = obj;
                    break;
                }
            }

            return defalutItem;
        }


        /// <summary>
        /// Creates the request on first use and reuses it afterwards; the other three write methods
        /// follow the same pattern, each with its own RequestType.
        /// </summary>
        public TbResultCode CreateAddress(ModifyAddressParam param, object context = null)
        {
            if (m_CreateAddressReq == null)
            {
                m_CreateAddressReq = new ApiRequest(new ModifyAddressConnHelper((int)RequestType.CREATE_ADDRESS));
            }

            m_CreateAddressReq.setMtopApiParams("fullName", param.fullName);
            m_CreateAddressReq.setMtopApiParams("mobile", param.mobile);
            m_CreateAddressReq.setMtopApiParams("post", param.post);
            m_CreateAddressReq.setMtopApiParams("divisionCode", param.divisionCode);

            Encoding encoding = Encoding.UTF8;
            byte[] bytes = encoding.GetBytes(param.addressDetail);

            m_CreateAddressReq.setMtopApiParams("addressDetail", param.addressDetail);

            // Registered right before each send; AsyncRequestCallback unregisters it once a
            // RESULT_OK reply for this RequestType arrives.
            m_CreateAddressReq.registerObserver(this);
            m_CreateAddressReq.SendApiRequest(context, (int)ConnectionManager.priority.COMM_REQUEST);
            return TbResultCode.RESULT_UNDER_GOING;
        }

        /// <summary>
        /// Only deliverId is sent, identifying the address to remove.
        /// </summary>
        public TbResultCode DelAddress(string deliverId, object context = null)
        {
            if (m_DelAddressReq == null)
            {
                m_DelAddressReq = new ApiRequest(new ModifyAddressConnHelper((int)RequestType.DELETE_ADDRESS));
            }

            m_DelAddressReq.setMtopApiParams("deliverId", deliverId);

            m_DelAddressReq.registerObserver(this);
            m_DelAddressReq.SendApiRequest(context, (int)ConnectionManager.priority.COMM_REQUEST);
            return TbResultCode.RESULT_UNDER_GOING;
        }

        /// <summary>
        /// Same fields as CreateAddress, plus deliverId to identify the address being changed.
        /// </summary>
        public TbResultCode EditAddress(ModifyAddressParam param, object context = null)
        {
            if (m_EditAddressReq == null)
            {
                m_EditAddressReq = new ApiRequest(new ModifyAddressConnHelper((int)RequestType.EDIT_ADDRESS));
            }

            m_EditAddressReq.setMtopApiParams("deliverId", param.deliverId);
            m_EditAddressReq.setMtopApiParams("fullName", param.fullName);
            m_EditAddressReq.setMtopApiParams("mobile", param.mobile);
            m_EditAddressReq.setMtopApiParams("post", param.post);
            m_EditAddressReq.setMtopApiParams("divisionCode", param.divisionCode);
            m_EditAddressReq.setMtopApiParams("addressDetail", param.addressDetail);

            m_EditAddressReq.registerObserver(this);
            m_EditAddressReq.SendApiRequest(context, (int)ConnectionManager.priority.COMM_REQUEST);
            return TbResultCode.RESULT_UNDER_GOING;
        }

        /// <summary>
        /// Sends only deliverId under SET_DEFAULT_ADDRESS.
        /// </summary>
        public TbResultCode SetDefaultAddress(string deliverId, object context = null)
        {
            if (m_SetDefaultAddressReq == null)
            {
                m_SetDefaultAddressReq = new ApiRequest(new ModifyAddressConnHelper((int)RequestType.SET_DEFAULT_ADDRESS));
            }

            m_SetDefaultAddressReq.setMtopApiParams("deliverId", deliverId);

            m_SetDefaultAddressReq.registerObserver(this);
            m_SetDefaultAddressReq.SendApiRequest(context, (int)ConnectionManager.priority.COMM_REQUEST);
            return TbResultCode.RESULT_UNDER_GOING;
        }

        //*****************************************************************************
        //异步请求回调函数
        //*****************************************************************************
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<String, Object> auctionResult)
        {
            // Only a RESULT_OK reply triggers cleanup: the matching request stops observing, the
            // held list is set to null, and the memory cache for the current nick is deleted. A
            // reply with any other result skips all of this but still reaches the base class.
            if (resultInt == TbResultCode.RESULT_OK)
            {
                switch (reqType)
                {
                    case (int)RequestType.CREATE_ADDRESS:
                        {
                            if (m_CreateAddressReq != null)
                            {
                                m_CreateAddressReq.removeObserver(this);
                            }
                        }
                        break;
                    case (int)RequestType.DELETE_ADDRESS:
                        {
                            if (m_DelAddressReq != null)
                            {
                                m_DelAddressReq.removeObserver(this);
                            }
                        }
                        break;
                    case (int)RequestType.EDIT_ADDRESS:
                        {
                            if (m_EditAddressReq != null)
                            {
                                m_EditAddressReq.removeObserver(this);
                            }
                        }
                        break;
                    case (int)RequestType.SET_DEFAULT_ADDRESS:
                        {
                            if (m_SetDefaultAddressReq != null)
                            {
                                m_SetDefaultAddressReq.removeObserver(this);
                            }
                        }
                        break;
                    default:
                        break;
                }
                
                // With the list set to null, the next GetDefaultAddress call reloads it
                // synchronously.
                m_AddressList = null;
                DataProvider_AddressList.CacheMode.DeleteCache(LoginImp.GetNick(), DataCacheType.MEM_CACHE);
            }

            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
        /// <summary>
        /// For GET_ADDRESSLIST the list is first set to a new empty list, so a failed fetch leaves
        /// an empty list rather than null or the old data.
        /// </summary>
        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            switch (reqType)
            {
                case (int)RequestType.GET_ADDRESSLIST:
                    {
                        m_AddressList = new List<object>();
                        if (resultInt == TbResultCode.RESULT_OK)
                        {
                            m_AddressList = DataProvider_AddressList.getData();
                        }
                        // Removing the handler before adding it keeps exactly one subscription,
                        // however many fetches complete.
                        this.HandleTBEvent -= DataProvider_AddressList.handleTBEvent;
                        this.HandleTBEvent += DataProvider_AddressList.handleTBEvent;
                    }
                    break;
                default:
                    break;
            }
            
            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }
    }
}
