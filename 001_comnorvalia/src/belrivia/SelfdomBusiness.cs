/*
 * Drives three paged lists and two one-off actions. The lists are a channel list cached under a
 * fixed name, items by channel and items by user. Each list uses its own TBRemoteDataProvider with
 * this object as observer. The actions are follow and unfollow, whose requests are kept per
 * "itemId|isvCode" key in two dictionaries so the UI can ask for their status. Each request sends
 * the key wrapped with the caller's context. The callback removes the dictionary entry unless a
 * network error occurred, then unwraps the caller's context before passing on to the base class. A
 * failed items-by-channel load whose description is "系统错误" is retried after 500 ms, up to
 * maxRetryCount times.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using com.norvalia.communication;
using com.norvalia.datacache;
using com.norvalia.common;


namespace com.norvalia.belrivia
{
    public class SelfdomBusiness:BaseBusiness
    {
        //产生seller列表
        public TBRemoteDataProvider DataProvider_ChannelList = null;

        //获得某产生seller下的宝贝列表
        public TBRemoteDataProvider DataProvider_AucListByChannel = null;

        //获得某个用户关注的seller下的宝贝列表
        public TBRemoteDataProvider DataProvider_AucListByUser = null;
        public List<SelfdomChannelItem> ChannelList = new List<SelfdomChannelItem>();

        public SelfdomAuctionListItem AuctionListItem = null;

        /// <summary>
        /// Holds whichever follow request was used last; each AddAuctionAttention call reassigns
        /// it.
        /// </summary>
        private ApiRequest m_AddAuctionAttentionReq;
        private ApiRequest m_DelAuctionAttentionReq;
        /// <summary>
        /// Key "itemId|isvCode" maps to its request. An entry stays from sending until a
        /// non-network-error callback removes it.
        /// </summary>
        private Dictionary<string, ApiRequest> AddAttentionReqDict = new Dictionary<string, ApiRequest>();
        private Dictionary<string, ApiRequest> DelAttentionReqDict = new Dictionary<string, ApiRequest>();
        /// <summary>
        /// Public, so callers can change how many delayed retries a by-channel load gets.
        /// </summary>
        public int maxRetryCount = 3;
        /// <summary>
        /// Counts retries already scheduled for the by-channel list. It resets only on an OK
        /// result.
        /// </summary>
        private int retryCount;

        public SelfdomBusiness()
        {
            DataProvider_ChannelList = new TBRemoteDataProvider(new SelfdomConnHelper((int)CommonReqType.CenterGetDomainList));
            // Only the channel list gets a cache mode, stored under this name. The other two
            // providers have none.
            DataProvider_ChannelList.CacheMode = new DataProviderCacheMode(DataProvider_ChannelList,
                                                            DataCacheType.DCT_ALL, "SelfdomChannelList", true);
            DataProvider_ChannelList.registerObserver(this);

            DataProvider_AucListByChannel = new TBRemoteDataProvider(new SelfdomConnHelper((int)CommonReqType.GetAuctionByChannel));
            DataProvider_AucListByChannel.registerObserver(this);

            DataProvider_AucListByUser = new TBRemoteDataProvider(new SelfdomConnHelper((int)CommonReqType.GetAuctionByUser));
            DataProvider_AucListByUser.registerObserver(this);

        }

        public override void SetParams(BaseParam param)
        {
            // Only a GetAuctionByChannelParam is forwarded, to the by-channel provider. The other
            // providers receive no params through this method.
            if (param is GetAuctionByChannelParam)
            {
                DataProvider_AucListByChannel.setParam(param as GetAuctionByChannelParam);
            }
            else if (param is AddAuctionAttentionParam)
            {
            }
        }

        public TbResultCode FetchData_GetChannelList(int pageSize = 0, object context = null)
        {
            //业务操作
            DataProvider_ChannelList.FetchData(pageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode RefreshData_GetChannelList(int pageSize = 0, object context = null)
        {
            //业务操作
            DataProvider_ChannelList.RefreshData(pageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode FetchData_GetAuctionByChannel(int pageSize = 0, object context = null)
        {
            //业务操作
            DataProvider_AucListByChannel.FetchData(pageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode RefreshData_GetAuctionByChannel(int pageSize = 0, object context = null)
        {
            //业务操作
            DataProvider_AucListByChannel.RefreshData(pageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode FetchMore_GetAuctionByChannel(object context = null)
        {
            //业务操作
            DataProvider_AucListByChannel.FetchMore(context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        //获得当前用户关注的宝贝列表
        public TbResultCode FetchData_GetAuctionByUser(int pageSize = 0, object context = null)
        {
            //业务操作
            DataProvider_AucListByUser.FetchData(pageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode RefreshData_GetAuctionByUser(int pageSize = 0, object context = null)
        {
            //业务操作
            DataProvider_AucListByUser.RefreshData(pageSize, context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        public TbResultCode FetchMore_GetAuctionByUser(object context = null)
        {
            //业务操作
            DataProvider_AucListByUser.FetchMore(context);

            //如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }
        //加关注
        public TbResultCode AddAuctionAttention(AddAuctionAttentionParam param, object context = null)
        {
            // 业务操作
            string key = param.ItemId + "|" + param.IsvCode;
            // For example, ItemId "123" and IsvCode "abc" give key "123|abc". While that entry
            // exists, the same request object is reused for a repeat follow.
            if (AddAttentionReqDict.ContainsKey(key) && AddAttentionReqDict[key] != null)
            {
                m_AddAuctionAttentionReq = AddAttentionReqDict[key];
            }
            else
            {
                m_AddAuctionAttentionReq = new ApiRequest(new SelfdomConnHelper((int)CommonReqType.AddAuctionAttention));
                AddAttentionReqDict[key] = m_AddAuctionAttentionReq;
            }
            // Parameters are set again on every call, including on a reused request.
            m_AddAuctionAttentionReq.setMtopApiParams("itemId", param.ItemId);
            m_AddAuctionAttentionReq.setMtopApiParams("isvCode", param.IsvCode);
            m_AddAuctionAttentionReq.registerObserver(this);

            // The key travels inside the context so the callback can find and remove the right
            // dictionary entry.
            m_AddAuctionAttentionReq.SendApiRequest(new AttentionContext() { Key = key, Context = context }, (int)TBApiRequestType.AT_ONCE_CALLBACK);


            // 如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }

        //去除关注
        public TbResultCode DelAuctionAttention(DelAuctionAttentionParam param, object context = null)
        {
            // 业务操作
            string key = param.ItemId + "|" + param.IsvCode;
            // Same reuse-by-key rule as for follow, kept in a separate dictionary so follow and
            // unfollow for one item do not share a request.
            if (DelAttentionReqDict.ContainsKey(key) && DelAttentionReqDict[key] != null)
            {
                m_DelAuctionAttentionReq = DelAttentionReqDict[key];
            }
            else
            {
                m_DelAuctionAttentionReq = new ApiRequest(new SelfdomConnHelper((int)CommonReqType.DelAuctionAttention));
                DelAttentionReqDict[key] = m_DelAuctionAttentionReq;
            }
            m_DelAuctionAttentionReq.setMtopApiParams("itemId", param.ItemId);
            m_DelAuctionAttentionReq.setMtopApiParams("isvCode", param.IsvCode);
            m_DelAuctionAttentionReq.registerObserver(this);

            // The caller's context is wrapped in AttentionContext with the key, as for follow.
            m_DelAuctionAttentionReq.SendApiRequest(new AttentionContext() { Key = key, Context = context }, (int)TBApiRequestType.AT_ONCE_CALLBACK);

            // 如果需要业务层特殊返回处理，可以赋值code
            return TbResultCode.RESULT_NEEDASYNCDATAORREQUEST;
        }


        /// <summary>
        /// -----------关注loading判定-------------
        /// </summary>
        public RequestStatusType GetAddAttentionReqStatus(string itemId, string isvCode)
        {
            string key = itemId + "|" + isvCode;
            // Once the callback has removed the entry, this reports Status_Init again, the same as
            // for a request never sent.
            if (AddAttentionReqDict.ContainsKey(key) && AddAttentionReqDict[key] != null)
            {
                return AddAttentionReqDict[key].RequestStatus;
            }
            return RequestStatusType.Status_Init;
        }
        public RequestStatusType GetDelAttentionReqStatus(string itemId, string isvCode)
        {
            // Same lookup as for follow, against the unfollow dictionary.
            string key = itemId + "|" + isvCode;
            if (DelAttentionReqDict.ContainsKey(key) && DelAttentionReqDict[key] != null)
            {
                return DelAttentionReqDict[key].RequestStatus;
            }
            return RequestStatusType.Status_Init;
        }

        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            switch (reqType)
            {
                case (int)CommonReqType.CenterGetDomainList:
                    {
                        // The channel-list provider's handler is attached for every result, OK or
                        // not, with no retry.
                        HandleTBEvent += DataProvider_ChannelList.handleTBEvent;
                    }
                    break;
                case (int)CommonReqType.GetAuctionByChannel:
                    {
                         // Any OK result clears the retry count, so a later failure can be retried
                         // again.
                         if ((TbResultCode)CommonResCode.ResultOK == resultInt)
                        {
                            retryCount = 0;
                        }
                        else if (desc.Equals("系统错误") && DataProvider_AucListByChannel!=null 
                            && retryCount < maxRetryCount)
                        {
                           
                            // After 500 ms the list is refreshed with the provider's current page
                            // size. The return means neither the handler hookup nor base handling
                            // runs for this failure.
                            TaoUtils.DelayExecute(() =>
                                {
                                        RefreshData_GetAuctionByChannel(DataProvider_AucListByChannel.GetPageSize());
                                
                                }, 500);
                            // The count rises when the retry is scheduled. With maxRetryCount 3,
                            // failures seen at counts 0, 1 and 2 are retried, and the fourth
                            // passes through. The count stays at 3 until an OK result.
                            retryCount++;
                            return;
                        }

                        // Reached on OK, on other error descriptions, or once retries are used up.
                        HandleTBEvent += DataProvider_AucListByChannel.handleTBEvent;
                    }
                    break;
                case (int)CommonReqType.GetAuctionByUser:
                    {
                        HandleTBEvent += DataProvider_AucListByUser.handleTBEvent;
                    }
                    break;
                
                default:
                    break;

            }

            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }

        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            // On a network error the dictionary entry is kept, so status queries still see the
            // request and the next call for that key reuses it.
            if ((TbResultCode)CommonResCode.RESULT_NETWORDERROR != resultInt)
            {
                switch (reqType)
                {
                    case (int)CommonReqType.AddAuctionAttention:
                        {
                            if (context is AttentionContext)
                            {
                                AddAttentionReqDict.Remove((context as AttentionContext).Key);
                            }
                        }
                        break;
                    case (int)CommonReqType.DelAuctionAttention:
                        {
                            if (context is AttentionContext)
                            {
                                DelAttentionReqDict.Remove((context as AttentionContext).Key);
                            }
                        }
                        break;
                    default:
                        break;

                }
            }
            // The wrapper is removed for every request type, so base handling and observers see
            // the context the caller passed in.
            if (context is AttentionContext)
            {
                context = (context as AttentionContext).Context;
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }

        #region Nest Class
        /// <summary>
        /// Pairs the dictionary key with the caller's own context for the trip through the request.
        /// </summary>
        private class AttentionContext
        {
            public string Key="";
            public Object Context;
        }
        #endregion
    }
}
