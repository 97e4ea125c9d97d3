/*
 * Runs one HTTP request at a time for an ApiRequest through a small state machine and reports the
 * outcome back to that request. sendReq enters TSInitState, which builds the HttpWebRequest and
 * moves to TSGetResponseState. The response callback then does one of three things: it moves to
 * TSReadingState and reads the body in 2048-byte chunks, it resends to the Location URL on a 302,
 * or it finishes with an error. Results, errors and cancels are delivered through ToFinishState,
 * which retries connection errors and timeouts up to RETRY_TIMES before entering TSFinishedState,
 * releasing curReq and the shared RequestState, and calling onFinish. Thread-pool callbacks from
 * the web request and the timeout wait reach the connector only through the current state's
 * HandleAction, so a callback arriving in a state that does not expect it is logged and ignored.
 */
using System;
using System.Linq;
using com.norvalia.common;

using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using SharpGIS.ZLib;

using GalroVo;


namespace com.norvalia.communication
{
    public class ApiConnector
    {
        
        /// <summary>
        /// Inputs fed to the current state's HandleAction; each state handles a subset and sends
        /// the rest to its default branch.
        /// </summary>
        public enum TransportAction
        {
            TA_SENDREQ = 0,
            TA_RESPONSECB,
            TA_READINGCB,
            TA_ERROR,
            TA_CANCEL,
            TA_REDIRECT,
            TA_FINISHED
        };

        /// <summary>
        /// Set by _sendReq and cleared by ReleaseResource whenever a request finishes, retries or
        /// redirects.
        /// </summary>
        public ApiRequest curReq;

        /// <summary>
        /// Retries made so far for the current request; reset only when a request reaches the
        /// finished state.
        /// </summary>
        private int retryCount = 0;
        /// <summary>
        /// Extra attempts allowed after the first for connection errors and timeouts. With 3, a
        /// request that keeps failing is sent four times: failures at retryCount 0, 1 and 2 retry,
        /// and the fourth fails at 3 and finishes.
        /// </summary>
        public int RETRY_TIMES = 3;

        /// <summary>
        /// Used by _sendReq in place of the request's own URL. It survives retries and is cleared
        /// only on finish, so a retry after a redirect goes to the redirected URL.
        /// </summary>
        private string redirectUrl;

        private String charset = "utf-8";

        /// <summary>
        /// Replaced with a new state object on each transition and tested by type in RequestStatus,
        /// ToFinishState and TimoutCallback.
        /// </summary>
        private TransportState transStateM;

        /// <summary>
        /// One RequestState reused for every request this connector sends. It is the async state
        /// for the response, read and timeout callbacks, which reach back to this connector through
        /// its transport field.
        /// </summary>
        private RequestState requestState;

        //Timeout in ms
        private const int DefaultTimeout = 20000;


        public ApiConnector()
        {
            // Starting in Init lets the first sendReq through; RequestStatus reports fetching even
            // before anything is sent.
            transStateM = new TSInitState();
            requestState = new RequestState(this);
        }

        /// <summary>
        /// Runs before onFinish, before a retry and before a redirect resend.
        /// </summary>
        private void ReleaseResource()
        {
            curReq = null;
            requestState.ReleaseResource();
        }

        public RequestStatusType RequestStatus
        {
            get
            {
                // Only TSFinishedState counts as finished; Init, GetResponse and Reading all
                // report fetching.
                if (transStateM is TSFinishedState)
                {
                    return RequestStatusType.RequestFinished;
                }
                else
                {
                    return RequestStatusType.RequestFetching;
                }
            }
        }

        /**
         * To Finished State from other states
         * caller should make sure the transport is released and won't be used.
         * @param result result code
         * @param desc
         */
        public void ToFinishState(TbResultCode result, String desc)
        {

            // A second finish for the same request is ignored, so onFinish runs once per finish.
            // TA_SENDREQ in the finished state moves back to Init, so the next request can finish
            // again.
            if (transStateM is TSFinishedState)
            {
                LogMgr.warning("already in finish state:" + transStateM.ToString());
                return;
            }

            // Only connection errors and timeouts are retried; success, cancel and bad response
            // data finish at once. A retry reuses curReq and redirectUrl.
            if (retryCount < RETRY_TIMES)
            {
                if (result == TbResultCode.TBR_CONN_ERROR || result == TbResultCode.TBR_CONN_OVERTIME)
                {
                    RetryConnection();
                    return;
                }
            }


            // The state is set before onFinish runs, so a sendReq made from inside onFinish goes
            // through TSFinishedState's TA_SENDREQ branch and starts a fresh request. The
            // retryCount reset gives that next request a full set of retries.
            transStateM = new TSFinishedState(result, desc);
            retryCount = 0;
            redirectUrl = null;
            // An exception thrown by the callback is logged and swallowed; resources are released
            // before it runs.
            ApiRequest finishedReq = curReq;
            this.ReleaseResource();
            try
            {
                // curReq is already null while onFinish runs; the request is reached through the
                // saved local.
                finishedReq.onFinish(result, desc, this);
            }
            catch (Exception ex)
            {
                LogMgr.warning("ex in onfinish callback stack:" + ex.StackTrace);
            }
        }




        /***
         * Retry Connection, Retrycount++;
         */
        private void RetryConnection()
        {
            // The request is saved before ReleaseResource clears curReq. Because curReq is then
            // null, _sendReq does not Cancel the request it is resending.
            ApiRequest tmpreq = this.curReq;
            this.transStateM = new TSInitState();
            ReleaseResource();
            retryCount++;
            this.sendReq(tmpreq);
        }

        //this could be called by callback or transport thread
        public virtual TbResultCode sendReq(ApiRequest req)
        {
            LogMgr.info("sendReq begining...");
            // Returns ASYNC_SUCCESS from Init, INVALID_STATE while a request is waiting or
            // reading, and SUCCESS from the finished state, which restarts the send.
            return transStateM.HandleAction(TransportAction.TA_SENDREQ, this, req);
        }


        /// <summary>
        /// Runs on a thread-pool thread and dispatches through whatever state is current at that
        /// moment. If a timeout or cancel has already reset the state, TSInitState rejects the
        /// callback instead of processing it.
        /// </summary>
        private static void ResponseCallback(IAsyncResult asynchronousResult)
        {
            LogMgr.info("ResponseCallback...");
            RequestState rqStat = (RequestState)(asynchronousResult.AsyncState);
            if (rqStat != null)
            {
                rqStat.transport.transStateM.HandleAction(TransportAction.TA_RESPONSECB, rqStat.transport, asynchronousResult);
            }

        }

        /// <summary>
        /// Only TSGetResponseState handles TA_REDIRECT; that is the state while _ResponseCallback
        /// runs.
        /// </summary>
        private void redirect(String url)
        {
            transStateM.HandleAction(TransportAction.TA_REDIRECT, this, url);
        }

        private TbResultCode _ResponseCallback(IAsyncResult asynchronousResult)
        {
            LogMgr.info("_ResponseCallback....");
            TbResultCode result = TbResultCode.TBR_SUCCESS;

            try
            {
                RequestState rqStat = (RequestState)(asynchronousResult.AsyncState);
                if (rqStat != null)
                {

                    // Setting the event ends the 20-second wait early: TimoutCallback then runs
                    // with timedOut false and only logs. The body-reading phase is not timed.
                    if (rqStat.TimeOutResetEvent != null)
                    {
                        //time out wait handle
                        LogMgr.info("the WaitHandle was set");
                        rqStat.TimeOutResetEvent.Set();
                    }
                    else
                    {
                        LogMgr.warning("TimeOutResetEvent null");
                    }

                    HttpWebRequest webRequest = rqStat.request;
                    // EndGetResponse throws on a failed response; the catch below turns that into
                    // CONN_ERROR, which may retry.
                    HttpWebResponse webResponse =
                           (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult);

                    // Exact, case-sensitive match on "gzip"; any other encoding is read as-is.
                    if (webResponse.Headers[HttpRequestHeader.ContentEncoding] == "gzip")
                    {
                        rqStat.response = new GZipWebResponse(webResponse);
                    }
                    else
                    {
                        rqStat.response = webResponse;
                    }

                    if (webResponse != null)
                    {
                        // OK and NotModified read the body, and Redirect (302) resends. UseProxy,
                        // Unauthorized and ProxyAuthenticationRequired break silently, while other
                        // codes log; both then reach the CONN_ERROR finish below.
                        switch (webResponse.StatusCode)
                        {
                            case HttpStatusCode.UseProxy:
                            case HttpStatusCode.Unauthorized:
                            case HttpStatusCode.ProxyAuthenticationRequired:
                                break;
                            default:
                                LogMgr.warning(("connect failed with statuscode:" + webResponse.StatusCode));
                                break;
                            case HttpStatusCode.OK:
                            case HttpStatusCode.NotModified:
                                // Taken from rqStat.response rather than webResponse, so gzip
                                // bodies are decompressed here.
                                rqStat.streamResponse = rqStat.response.GetResponseStream();

                                // Allocated once and reused by the shared RequestState for every
                                // read.
                                if (rqStat.BufferRead == null)
                                {
                                    rqStat.BufferRead = new byte[2048];
                                }

                                // The state must be Reading before BeginRead, because ReadCallBack
                                // can complete on another thread and is accepted only in
                                // TSReadingState.
                                this.transStateM = new TSReadingState();
                                rqStat.streamResponse.BeginRead(rqStat.BufferRead, 0, 2048,
                                                                          new AsyncCallback(ReadCallBack), rqStat);

                                return TbResultCode.TBR_ASYNC_SUCCESS;

                            // Only 302 is followed; other 3xx codes take the default branch.
                            case HttpStatusCode.Redirect:
                                String locationHeader = webResponse.Headers["Location"];
                                if (locationHeader != null && locationHeader.Length > 0)
                                {
                                    redirect(locationHeader);
                                }
                                return TbResultCode.TBR_ASYNC_SUCCESS;
                        }
                    }
                }

                // Reached for status codes not handled above and when the async state is null.
                this.ToFinishState(TbResultCode.TBR_CONN_ERROR, "Connection Error");

                return TbResultCode.TBR_CONN_ERROR;
            }
            catch (Exception ex)
            {
                LogMgr.error("e:" + ex.Message);
                LogMgr.error("ex stack:" + ex.StackTrace);
                this.ToFinishState(TbResultCode.TBR_CONN_ERROR, "Connection Error");
                result = TbResultCode.TBR_CONN_ERROR;
            }
            return result;

        }



        /// <summary>
        /// Runs once on the thread pool: with timedOut true after DefaultTimeout ms, or with false
        /// when the event is set.
        /// </summary>
        private void TimoutCallback(object state, bool timedOut)
        {

            RequestState ReqState = (RequestState)state;

            // Acts only while still waiting for the response; if the response arrived or a cancel
            // moved the state on, it just logs.
            if ((ReqState.request != null) && (timedOut != false) && (transStateM is TSGetResponseState))
            {
                LogMgr.warning("the WaitHandle timed out");
                // Leave get-response first so that the callback raised by Abort is rejected.
                transStateM = new TSInitState();
                try
                {
                    ReqState.request.Abort();
                }
                catch (Exception e)
                {
                    LogMgr.warning("e:" + e.StackTrace);
                }
                finally
                {
                    // In finally so the timeout is reported even if Abort throws. CONN_OVERTIME is
                    // retryable, so with retries left this resends the request.
                    ToFinishState(TbResultCode.TBR_CONN_OVERTIME, "timeout");
                }

            }
            else
            {
                LogMgr.warning("the WaitHandle was signaled --timedOut:" + timedOut);
            }
        }


        /// <summary>
        /// Dispatches read completions the same way ResponseCallback does, so only TSReadingState
        /// processes them.
        /// </summary>
        private static void ReadCallBack(IAsyncResult asyncResult)
        {
            RequestState rqState = (RequestState)asyncResult.AsyncState;
            if (rqState != null)
            {
                rqState.transport.transStateM.HandleAction(TransportAction.TA_READINGCB, rqState.transport, asyncResult);
            }

        }


        /// <summary>
        /// Each completion appends up to 2048 bytes and starts the next read; a read of 0 ends the
        /// loop. A 5000-byte body arrives as 2048, 2048, 904, then 0. Always returns TBR_SUCCESS;
        /// the outcome goes through ToFinishState.
        /// </summary>
        public TbResultCode _ReadCallback(IAsyncResult asyncResult)
        {
            try
            {
                RequestState rqState = (RequestState)asyncResult.AsyncState;
                Stream responseStream = rqState.streamResponse;

                int read = responseStream.EndRead(asyncResult);


                LogMgr.info("read callback num:" + read);
                if (read > 0)
                {
                    if (rqState.requestData == null)
                    {
                        // Created on the first non-empty chunk; an empty body gets an empty stream
                        // below.
                        rqState.requestData = new MemoryStream(2048);
                    }

                    rqState.requestData.Write(rqState.BufferRead, 0, read);

                    responseStream.BeginRead(rqState.BufferRead, 0, 2048, new
                                      AsyncCallback(ReadCallBack), rqState);
                    return TbResultCode.TBR_SUCCESS;

                }
                else
                {
                    
                    LogMgr.info("got all data....");

                    if (rqState.requestData == null)
                    {
                        rqState.requestData = new MemoryStream();
                    }

                    // Per NetworkDiagnosticsHelper.UpdateInfo, an event is raised only when
                    // DataSize_CurrentTime exceeds DataSize_LastTime. Only the current size is set
                    // here.
                    NetworkDiagnosticsHelper.UpdateInfo(new DataSizeEventArgs() { DataSize_CurrentTime = rqState.requestData.Length });

                    byte[] bytes;

                    if (curReq != null)
                    {
                        // Picture replies are handed over as raw bytes through onImageReceive. All
                        // others are decoded as text with charset, which is utf-8.
                        if (curReq.getM_ReqType() == ConnectorHelper.BUILDER_REQ_TYPE_IMG)
                        {
                            bytes = rqState.requestData.ToArray();
                            curReq.onImageReceive(TbResultCode.TBR_SUCCESS, bytes);

                            this.ToFinishState(TbResultCode.TBR_SUCCESS, "");
                        }
                        else
                        {
                            string ret_text;
                            
                            try
                            {
                                // An exception from decoding, or from onResponseDataRecieved
                                // itself, lands in the catch and finishes with BAD_RESPONSE_DATA,
                                // which is not retried.
                                ret_text = rqState.transport.curReq.CntrHlper.GetStringByEncoding(rqState.requestData, charset);

                                curReq.onResponseDataRecieved(TbResultCode.TBR_SUCCESS, ret_text);


                                this.ToFinishState(TbResultCode.TBR_SUCCESS, "");
                            }
                            catch (Exception ex)
                            {
                                LogMgr.log(0, "ex stack" + ex.StackTrace);
                                this.ToFinishState(TbResultCode.TBR_BAD_RESPONSE_DATA, "bad response data");
                            }

                        }
                    }


                }

            }
            catch (WebException webEx)
            {
                // Read failures of any kind become CONN_ERROR and so may retry the whole request.
                this.ToFinishState(TbResultCode.TBR_CONN_ERROR, "Connection Error");
            }
            catch (Exception ex)
            {
                this.ToFinishState(TbResultCode.TBR_CONN_ERROR, "Connection Error");
            }

            return TbResultCode.TBR_SUCCESS;
        }


        /// <summary>
        /// Called only from TSInitState. It returns ASYNC_SUCCESS even when an exception was
        /// caught; failures are reported through ToFinishState, which can re-enter here for a
        /// retry.
        /// </summary>
        private TbResultCode _sendReq(ApiRequest req)
        {

            LogMgr.info("_sendReq...");

            try
            {

                // A non-null curReq here is a request that was never released, and it is cancelled
                // before being replaced. Finish, retry and redirect all clear curReq, so they skip
                // this.
                if (curReq != null)
                {
                    curReq.Cancel();

                    LogMgr.log(2, "req handle is not null");
                }

                curReq = req;

                String url = null;
                // A pending redirect takes precedence over the request's own URL.
                if (redirectUrl != null)
                {
                    url = redirectUrl;
                }
                else
                {
                    url = curReq.CntrHlper.GetRequestFullUrl();
                }

                // DORVINIX_API_BASE, when set, points every request at that server: it replaces
                // the scheme, host and port and keeps the path and query.
                String apiBase = Environment.GetEnvironmentVariable("DORVINIX_API_BASE");
                if (!String.IsNullOrEmpty(apiBase))
                {
                    Uri target = new Uri(url);
                    url = apiBase.TrimEnd('/') + target.PathAndQuery;
                }

                LogMgr.log(0, "request url>>>>>>" + url + Environment.NewLine);



                HttpWebRequest webRequest=(HttpWebRequest) WebRequest.Create(url);


                webRequest.Method = req.GetConnMethod();

                if (req.getM_ReqType().Equals(3))
                {
                    webRequest.AllowReadStreamBuffering = false;
                }


                webRequest.Headers["User-Agent"] = req.GetUA();
                webRequest.Headers[HttpRequestHeader.IfModifiedSince] = Tools.GetFormatDateTime(0);
                // Pairs with the GZipWebResponse wrapping in _ResponseCallback.
                webRequest.Headers[HttpRequestHeader.AcceptEncoding] = "gzip";

                requestState.request = webRequest;

                // The state must be GetResponse before BeginGetResponse, so a response that
                // completes at once is accepted.
                this.transStateM = new TSGetResponseState();

                LogMgr.info("-----waitHandle register");

                requestState.TimeOutResetEvent = new ManualResetEvent(false);
                // executeOnlyOnce is true, so each attempt gets one wait on a new event, and a
                // retry replaces the event on requestState.
                ThreadPool.RegisterWaitForSingleObject(
                    requestState.TimeOutResetEvent,
                    new WaitOrTimerCallback(TimoutCallback),
                    requestState,
                    DefaultTimeout,
                    true);

                // The response arrives in ResponseCallback with requestState as AsyncState.
                requestState.request.BeginGetResponse(new AsyncCallback(ResponseCallback), requestState);

            }
            catch (WebException webEx)
            {
                LogMgr.warning("webException status:" + webEx.Status);
                LogMgr.warning("webException stack:" + webEx.StackTrace);
                ToFinishState(TbResultCode.TBR_CONN_ERROR, "Connection Error");
            }
            catch (Exception ex)
            {
                LogMgr.warning("ex stack:" + ex.StackTrace);
                ToFinishState(TbResultCode.TBR_CONN_ERROR, "Connection Error");
            }

            return TbResultCode.TBR_ASYNC_SUCCESS;
        }

        /// <summary>
        /// Init finishes as cancelled at once, GetResponse aborts the request, Reading closes the
        /// stream, and Finished only logs. CONN_CANCLE is never retried.
        /// </summary>
        public virtual void cancel()
        {

            LogMgr.log(4, "cancel called");
            this.transStateM.HandleAction(TransportAction.TA_CANCEL, this, null);
        }



        private abstract class TransportState
        {
            public abstract TbResultCode HandleAction(TransportAction action, ApiConnector transport, Object param);
        }


        /// <summary>
        /// Accepts only send and cancel; any other action gets INVALID_STATE.
        /// </summary>
        private class TSInitState : TransportState
        {
            public override TbResultCode HandleAction(TransportAction action, ApiConnector transport, Object param)
            {
                TbResultCode result = TbResultCode.TBR_SUCCESS;

                switch (action)
                {
                    case TransportAction.TA_SENDREQ:
                        if (param is ApiRequest)
                        {
                            ApiRequest req = (ApiRequest)param;
                            result = transport._sendReq(req);
                        }
                        else
                        {
                            LogMgr.error("bad parameter in TSInitState");
                        }
                        break;

                    case TransportAction.TA_CANCEL:
                        LogMgr.info("cancel called in init state");
                        transport.ToFinishState(TbResultCode.TBR_CONN_CANCLE, "cancelled");
                        break;

                    default:
                        LogMgr.warning("init state got unexpected action :" + action);
                        result = TbResultCode.TBR_INVALID_STATE;
                        break;
                }
                return result;
            }


        }

        private class TSGetResponseState : TransportState
        {
            public override TbResultCode HandleAction(TransportAction action, ApiConnector transport, Object param)
            {
                TbResultCode result = TbResultCode.TBR_INVALID_STATE;

                switch (action)
                {
                    case TransportAction.TA_RESPONSECB:
                        if (param is IAsyncResult)
                        {

                            LogMgr.info("-----GetResponse HandleAction ");
                            IAsyncResult asyncResult = (IAsyncResult)param;
                            result = transport._ResponseCallback(asyncResult);
                        }
                        else
                        {
                            LogMgr.error("bad parameter in TSInitState");
                        }
                        break;

                    case TransportAction.TA_REDIRECT:
                        ApiRequest req = transport.curReq;
                        // The request is saved before ReleaseResource clears curReq, and Init lets
                        // sendReq through. retryCount is not reset, so retries carry across
                        // redirects.
                        transport.transStateM = new TSInitState();
                        transport.ReleaseResource();
                        if (param is String)
                        {
                            transport.redirectUrl = (String)param;
                            transport.sendReq(req);
                        }

                        break;
                    case TransportAction.TA_CANCEL:
                        LogMgr.info("cancel in get response state");
                        // Leave get-response first so that the callback raised by Abort is rejected.
                        transport.transStateM = new TSInitState();
                        // Setting the event makes TimoutCallback see timedOut false and only log,
                        // so a timeout cannot also finish this request.
                        if (transport.requestState.TimeOutResetEvent != null)
                        {
                            transport.requestState.TimeOutResetEvent.Set();
                        }
                        try
                        {
                            transport.requestState.request.Abort();
                        }
                        catch (Exception ex)
                        {
                            LogMgr.warning("ex:" + ex.Message);
                            LogMgr.warning("ex stack:" + ex.StackTrace);
                        }

                        transport.ToFinishState(TbResultCode.TBR_CONN_CANCLE, "cancel");
                        break;
                    default:
                        LogMgr.warning("GetResponse state got unexpected action :" + action);

                        return TbResultCode.TBR_INVALID_STATE;

                }

                return result;
            }


        }

        private class TSReadingState : TransportState
        {
            public override TbResultCode HandleAction(TransportAction action, ApiConnector transport, Object param)
            {
                TbResultCode result = TbResultCode.TBR_INVALID_STATE;

                switch (action)
                {
                    case TransportAction.TA_READINGCB:
                        if (param is IAsyncResult)
                        {
                            IAsyncResult asyncResult = (IAsyncResult)param;
                            result = transport._ReadCallback(asyncResult);
                        }
                        else
                        {
                            LogMgr.error("bad parameter in TSInitState");
                        }
                        break;

                    case TransportAction.TA_CANCEL:
                        LogMgr.info("cancel in get reading state");
                        try
                        {
                            // A read callback that arrives after this finish reaches
                            // TSFinishedState and is only logged.
                            transport.requestState.streamResponse.Close();
                        }
                        catch (Exception ex)
                        {
                            LogMgr.warning("ex stack:" + ex.StackTrace);
                        }
                        transport.ToFinishState(TbResultCode.TBR_CONN_CANCLE, "cancel");
                        break;
                    case TransportAction.TA_ERROR:
                    default:
                        LogMgr.warning("ReadingState state got unexpected action :" + action);
                        result = TbResultCode.TBR_INVALID_STATE;
                        break;

                }

                return result;

            }

        }

        /// <summary>
        /// Keeps the result only for logging; the description is not stored.
        /// </summary>
        private class TSFinishedState : TransportState
        {

            private TbResultCode transResult;

            public TSFinishedState(TbResultCode result, String description)
            {
                transResult = result;
            }

            public override TbResultCode HandleAction(TransportAction action, ApiConnector transport,
                    Object param)
            {

                TbResultCode result = TbResultCode.TBR_SUCCESS;

                switch (action)
                {
                    case TransportAction.TA_CANCEL:
                        LogMgr.info("cancel in a finished state:" + transResult);
                        break;

                    case TransportAction.TA_SENDREQ:
                        //req could be reissued after finished
                        LogMgr.info(" send request in a finished request!");
                        // Re-sending after finish switches to Init and delegates; the send's own
                        // result is discarded, and SUCCESS is returned.
                        transport.transStateM = new TSInitState();
                        transport.transStateM.HandleAction(action, transport, param);
                        break;

                    case TransportAction.TA_RESPONSECB:
                        LogMgr.fatal("response calback in a finished request!");
                        break;

                    default:
                        LogMgr.warning("FinishedState state got unexpected action :" + action);
                        result = TbResultCode.TBR_INVALID_STATE;
                        break;
                }
                return result;

            }
        }

        /// <summary>
        /// Overrides only GetResponseStream; each call wraps a fresh GZipStream around the inner
        /// response stream.
        /// </summary>
        internal class GZipWebResponse : WebResponse
        {

            HttpWebResponse response;

            internal GZipWebResponse(HttpWebResponse resp)
            {
                this.response = resp;
            }

            public override Stream GetResponseStream()
            {
                 

                 LogMgr.info("Uncompress gzip-----");  

                 Stream result =
                    new GZipStream(response.GetResponseStream());  
                      return result;  
            }
        }
       


    }
}
