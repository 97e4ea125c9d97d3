/*
 * Downloads a remote page by name and reports the outcome through two events. DownloadRemotePage
 * hands the name to FetchData, which builds a fresh request whose route is the prefix plus the
 * name. The name is also passed as the request context. When a TMS_GET_PAGE reply arrives, the
 * page text is stored in content and the success event fires with the name and text. A reply
 * without data, or a failed request, fires the failure event instead. Both events are raised
 * through the dispatcher, so handlers run on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Runtime.Serialization.Json;
using com.norvalia.common;
using com.norvalia.communication;
using System.Collections.Generic;


namespace com.norvalia.belrivia
{
    public class RemotePageDownloader : BaseService, ITBRemotePageDownloader
    {
        /// <summary>
        /// TMS route of a remote page; the page name follows it.
        /// </summary>
        private const string PROTOCOL_REMOTEPAGE_ROUTE = "rgn.mobile.wp7_client_";

        /// <summary>
        /// Replaced on every FetchData call. The callback unregisters from whichever request this
        /// field holds at that moment.
        /// </summary>
        private ApiRequest m_remotePageDownloaderReq;

        public event EventHandler<TBRemotePageDownloaderEventArgs> RemotePageDownloadSuccessed;
        public event EventHandler<TBRemotePageDownloaderEventArgs> RemotePageDownloadFailed;

        /// <summary>
        /// 下载到的远程页面内容
        /// </summary>
        private string content = null;

        /// <summary>
        /// Drops the last download's request.
        /// </summary>
        public void Release()
        {
            m_remotePageDownloaderReq = null;
        }

        /// <summary>
        /// Returns the text of the latest successful download, or null if none has succeeded yet.
        /// </summary>
        public string GetRemotePageXamlString()
        {
            return content;
        }

        /// <summary>
        /// 读取服务器数据，请求实现
        /// </summary>
        private TbResultCode FetchData(string pageName, object context = null)
        {
            // Each call builds its request, with the route of its own pageName.
            m_remotePageDownloaderReq = new ApiRequest(new RemotePageTmsConnHelper(pageName, (int)RequestType.TMS_GET_PAGE));
            // For example, pageName "home" gives the route "rgn.mobile.wp7_client_home".
            m_remotePageDownloaderReq.setMtopApiParams("route", PROTOCOL_REMOTEPAGE_ROUTE + pageName);

            m_remotePageDownloaderReq.registerObserver(this);
            m_remotePageDownloaderReq.SendApiRequest(context, (int)RequestMethod.GET_ASYNC);

            // Returns this code on every call. The outcome is delivered only through the callback
            // and events.
            return TbResultCode.RESULTCODE_NETWORK_CONNON_ERROR;
        }

        /// <summary>
        /// 异步请求请求返回时的调用函数，委托实现
        /// </summary>
        /// <param name="reqType">Api请求类型</param>
        /// <param name="resultInt">错误码</param>
        /// <param name="description">操作描述</param>
        /// <param name="context">请求上下文</param>
        /// <param name="auctionResult">请求结果</param>
        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            switch (reqType)
            {
                case (int)RequestType.TMS_GET_PAGE:
                    if (resultInt == TbResultCode.RESULTCODE_SUCCESS)
                    {
                        TBEventArgs args = new TBEventArgs(reqType);
                        m_remotePageDownloaderReq.removeObserver(this);
                        Dictionary<String, Object> resultDic = auctionResult;
                        // A nonzero error code in the payload overrides the result passed to
                        // OnHandleTBEvent. The success event below still fires if page data is
                        // present.
                        if (resultDic.ContainsKey(ERROR_CODE_STRING))
                        {
                            TbResultCode error_Code = (TbResultCode)Convert.ToInt32(resultDic[ERROR_CODE_STRING]);
                            if (error_Code != TbResultCode.RESULTCODE_SUCCESS)
                                args.m_Result = error_Code;
                        }
                        args.m_Description = description;
                        args.m_Context = context;
                        // A successful reply without a RESULT_DATA entry is treated as a failed
                        // download.
                        if (auctionResult.ContainsKey(RESULT_DATA))
                        {
                            content = (String)auctionResult[RESULT_DATA];
                            if (RemotePageDownloadSuccessed != null)
                            {
                                Deployment.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        // The lambda reads the content field when the dispatcher
                                        // runs it, not when it is queued. The context cast works
                                        // because DownloadRemotePage passes the page name as
                                        // context.
                                        RemotePageDownloadSuccessed(this, new TBRemotePageDownloaderEventArgs((String)context, content));
                                    });
                            }
                        }
                        else
                        {
                            ReiseDownloadFailedEvent((String)context);
                        }
                        // Runs for every successful reply, whether or not page data was found.
                        OnHandleTBEvent(args);
                    }
                    else
                    {
                        // On a failed request, the base class handles the result first and the
                        // failure event is raised afterwards.
                        base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
                        ReiseDownloadFailedEvent((String)context);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 发出远程页面下载失败事件
        /// </summary>
        /// <param name="remotePageUrl"></param>
        private void ReiseDownloadFailedEvent(string remotePageUrl)
        {
            // With no subscribers, nothing is queued.
            if (RemotePageDownloadFailed != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        RemotePageDownloadFailed(this, new TBRemotePageDownloaderEventArgs(remotePageUrl, null));
                    });
            }
        }

        /// <summary>
        /// 下载远程页面
        /// </summary>
        /// <param name="remotePageUrl">页面名称</param>
        public void DownloadRemotePage(string remotePageUrl)
        {
            // The name is passed both as the page to fetch and as the context, so the events can
            // report which page they refer to.
            FetchData(remotePageUrl, remotePageUrl);
        }
    }
}
