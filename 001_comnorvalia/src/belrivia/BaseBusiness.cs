/*
 * Base for business classes that receive results from API requests and remote data providers and
 * turn each result into one TBEventArgs raised through the HandleTBEvent event.
 * AsyncRequestCallback picks the final result code from the request type and the response
 * dictionary, while AsyncDataCallback passes the provider's code straight through. Both set the
 * need-login flag when a not-logged-in code arrives while LoginImp reports it is loaded. HandleMsg
 * feeds server-name events back into AsyncRequestCallback by wrapping their data as "resultData".
 * CacheType is set through SetCacheType, and Close drops every subscriber at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.norvalia.common;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    public abstract class BaseBusiness : IApiRequestListener, TBIRDPCallback
    {
        /// <summary>
        /// 数据缓存KEY值
        /// </summary>
        protected string store_key = "";

        /// <summary>
        /// 缓存类型
        /// </summary>
        protected DataCacheType CacheType = DataCacheType.CACHE_INVALID;

        /// <summary>
        /// Backing delegate for HandleTBEvent, kept private so the add accessor below can filter
        /// duplicates.
        /// </summary>
        private EventHandler<TBEventArgs> handleTBEvent;

        public event EventHandler<TBEventArgs> HandleTBEvent
        {
            add
            {
                // Skips a handler already in the invocation list, so the subclasses that subscribe
                // a provider's handler on every data callback still get it called once per event.
                // Delegate equality means the same method on the same target counts as a
                // duplicate.
                if (handleTBEvent == null || !handleTBEvent.GetInvocationList().Contains(value))
                {
                    handleTBEvent += value;
                }
            }
            remove
            {
                handleTBEvent -= value;
            }
        }

        /// <summary>
        /// Default does nothing; subclasses that take parameters override it and cast the BaseParam
        /// to their own type.
        /// </summary>
        public virtual void SetParams(BaseParam param)
        {
            // no implementation.
            return;
        }

        public virtual void SetCacheType(DataCacheType _cacheType)
        {
            CacheType = _cacheType;
        }

        /// <summary>
        /// 异步请求返回
        /// </summary>
        public virtual void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            TBEventArgs tbArg = new TBEventArgs(reqType);

            TbResultCode innerResultCode;
            int currType = reqType;
            switch (currType)
            {
                /* 图像请求 */
                case CommonRes.REQTYPE_GETMEDIA:
                    {
                        // On success the image counts only if "resultData" holds a TBImage; a
                        // value of any other type gives GETMEDIAFAILED. If the key is missing,
                        // m_Result is not assigned here at all.
                        if (resultInt == TbResultCode.RESULTCODE_SUCCESS)
                        {
                            // 图像已下载到本地，需要进一步处理
                            if (auctionResult.ContainsKey("resultData"))
                            {
                                if (!(auctionResult["resultData"] is TBImage))
                                {
                                    tbArg.m_Result = TbResultCode.RESULTCODE_GETMEDIAFAILED;
                                }
                                else
                                {
                                    tbArg.m_Result = resultInt;
                                    tbArg.m_Data = auctionResult["resultData"] as TBImage;
                                }
                            }
                        }
                        else
                        {
                            tbArg.m_Result = resultInt;
                        }
                        break;
                    }
                /* RP影子请求 */
                case CommonRes.REQTYPE_GETSERVERNAME:
                    {
                        // RESULTCODE_NET_GET_SERVERNAME is treated like success, but a null name
                        // turns either code into GETSERVERNAME_FAILED. All cases except the rating
                        // one read auctionResult, so callers must pass a non-null dictionary.
                        if ((resultInt == TbResultCode.RESULTCODE_SUCCESS) || (resultInt == TbResultCode.RESULTCODE_NET_GET_SERVERNAME))
                        {
                            // 影子已取得，继续处理请求
                            if (auctionResult.ContainsKey("resultData"))
                            {
                                if (auctionResult["resultData"] == null)
                                {
                                    tbArg.m_Result = TbResultCode.RESULTCODE_GETSERVERNAME_FAILED;
                                }
                                else
                                {
                                    tbArg.m_Result = resultInt;
                                    tbArg.m_Data = auctionResult["resultData"];
                                }
                            }
                        }
                        else
                        {
                            tbArg.m_Result = resultInt;
                        }
                        break;
                    }
                /* 取得宝贝历史成交好评率 */
                case CommonRes.REQTYPE_GETAUCTIONHISTORYGOODRATERATE:
                    {
                        // if no error occur, just pass the data we got to process
                        tbArg.m_Result = resultInt;
                        break;
                    }
                default:
                    {
                        // An "errCode" entry in the dictionary overrides resultInt. Example:
                        // resultInt SUCCESS with errCode NET_ERROR_NOT_LOGIN gives m_Result
                        // NET_ERROR_NOT_LOGIN, and "errorinfo", if present, replaces the
                        // description.
                        if (auctionResult.ContainsKey("errCode"))
                        {
                            innerResultCode = (TbResultCode)auctionResult["errCode"];
                        }
                        else
                        {
                            innerResultCode = resultInt;
                        }

                        if (innerResultCode != TbResultCode.RESULTCODE_SUCCESS)
                        {
                            if (auctionResult.ContainsKey("errorinfo"))
                            {
                                description = (string)auctionResult["errorinfo"];
                            }
                            tbArg.m_Result = innerResultCode;
                        }
                        else
                        {
                            // When there is no error, a "Status" entry equal to NET_ERROR_TAOKEN
                            // still becomes the result, so subscribers see an expired token rather
                            // than success.
                            if (auctionResult.ContainsKey("Status") &&
                                (TbResultCode)auctionResult["Status"] == TbResultCode.RESULTCODE_NET_ERROR_TAOKEN)//token失效
                            {
                                tbArg.m_Result = (TbResultCode)auctionResult["Status"];
                            }
                            else
                            {
                                tbArg.m_Result = resultInt;
                            }
                        }
                        break;
                    }
            }

            // Done before raising the event, so handlers already see the need-login flag set.
            if ((tbArg.m_Result == TbResultCode.RESULTCODE_NET_ERROR_NOT_LOGIN) &&
                (LoginImp.IsLoaded()))
            {
                LoginImp.SetNeedLogin();
            }

            // Assigned after the switch so a description replaced from "errorinfo" in the default
            // case is the one delivered.
            tbArg.m_Description = description;
            tbArg.m_Context = context;

            OnHandleTBEvent(tbArg);
        }

        /// <summary>
        /// DataProvider异步请求返回
        /// </summary>
        public virtual void AsyncDataCallback(int reqType, TbResultCode resultInt, String desc, Object context)
        {
            TBEventArgs tbArg = new TBEventArgs(reqType);
            tbArg.m_Result = resultInt;
            tbArg.m_Description = desc;
            tbArg.m_Context = context;

            if ((tbArg.m_Result == TbResultCode.RESULTCODE_NET_ERROR_NOT_LOGIN) &&
                (LoginImp.IsLoaded()))
            {
                LoginImp.SetNeedLogin();
            }

            OnHandleTBEvent(tbArg);
        }

        /// <summary>
        /// Virtual so subclasses can intercept; the null check makes raising with no subscribers a
        /// no-op.
        /// </summary>
        protected virtual void OnHandleTBEvent(TBEventArgs e)
        {
            if (handleTBEvent != null)
            {
                handleTBEvent(this, e);
            }
        }

        /// <summary>
        /// Clears the backing delegate directly, removing every subscriber without going through
        /// the remove accessor.
        /// </summary>
        protected void Close()
        {
            handleTBEvent = null;
        }

        /// <summary>
        /// Matches EventHandler&lt;TBEventArgs&gt;, so it can be subscribed to another
        /// BaseBusiness's HandleTBEvent. Only server-name events are handled; their data is
        /// rewrapped under "resultData" so the GETSERVERNAME case above processes it like a direct
        /// response.
        /// </summary>
        public virtual void HandleMsg(object sender, TBEventArgs e)
        {
            switch (e.m_EventId)
            {
                case CommonRes.REQTYPE_GETSERVERNAME:
                    {
                        Dictionary<string, object> responseData = new Dictionary<string, object>();
                        responseData["resultData"] = e.m_Data;
                        AsyncRequestCallback(e.m_EventId, e.m_Result, e.m_Description, e.m_Context, responseData);
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
