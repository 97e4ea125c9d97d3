/*
 * Sends user feedback text through one reusable ApiRequest and reports the outcome as an
 * RT_FeedBack event. DoUserFeedBack rebuilds any object that Release cleared, copies the session
 * id and content into the param object, writes them as request parameters through
 * FeedBackParamset, registers this object and sends. AsyncRequestCallback then turns a successful
 * transport result into an event whose result and description come from the parsed errCode and
 * errorinfo entries; failures go to the base handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;


namespace com.norvalia.belrivia
{
    public class UserFeedBackParam
    {        
        public string SID = "";
        public string Content = "";
        /// <summary>
        /// AppType has a fixed default and is restored to it on reset rather than cleared like the
        /// other fields.
        /// </summary>
        public string AppType = "norvalia_wphone";

        public void resetParams()
        {
            SID = "";
            Content = "";
            AppType = "norvalia_wphone";
        }
    }

    public class UserFeedBackImp : BaseBusiness, FeedBackNotifier
    {
        private static string FEEDBACK_IN_PARAM_SID = "sid";
        private static string FEEDBACK_IN_PARAM_CONTENT = "content";
        private static string FEEDBACK_IN_PARAM_APPTYPE = "apptype";
        private static string FEEDBACK_IN_PARAM_VERSION = "v";
        
        //data
        private UserFeedBackParam m_userfbparam;
        private ApiRequest m_userfbreq;

        public UserFeedBackImp()
        {
            if(m_userfbparam == null)
            {
                m_userfbparam = new UserFeedBackParam();
            }
            
            if(m_userfbreq == null)
            {
                m_userfbreq = new ApiRequest(new UserFeedBackConnHelp());
            }
        }

        /// <summary>
        /// Drops both objects; DoUserFeedBack creates them again on its next call.
        /// </summary>
        public void Release()
        {
            m_userfbparam = null;
            m_userfbreq = null;
        }
        
        /// <summary>
        /// Writes only into the request's parameters, so the passed object need not be the stored
        /// m_userfbparam.
        /// </summary>
        public void FeedBackParamset(UserFeedBackParam _userfbparam)
        {                       
            m_userfbreq.setMtopApiParams(FEEDBACK_IN_PARAM_SID, _userfbparam.SID);
            m_userfbreq.setMtopApiParams(FEEDBACK_IN_PARAM_CONTENT, _userfbparam.Content);
            m_userfbreq.setMtopApiParams(FEEDBACK_IN_PARAM_APPTYPE, _userfbparam.AppType);
        }

        public void DoUserFeedBack(string _sid, string _content)
        {
            if(m_userfbreq == null)
            {
                m_userfbreq = new ApiRequest(new UserFeedBackConnHelp());
            }
            
            if(m_userfbparam == null)
            {
                m_userfbparam = new UserFeedBackParam();
            }
            
            // AppType is not set here, so the value already in the param object is sent.
            m_userfbparam.SID = _sid;
            m_userfbparam.Content = _content;
            
            FeedBackParamset(m_userfbparam);
            
            m_userfbreq.registerObserver(this);            
            m_userfbreq.SendApiRequest(null, BusinessDef.TIMEOUT_GENERAL);
        }
        
        public void notifyFeedBackDone(int reqType, int result, string description, object context)
        {
            
        }

        public override void AsyncRequestCallback(int reqType, TbResultCode result, string description,
                                                    object context, Dictionary<String, Object> auctionResult)
        {
            if (result == TbResultCode.RESULT_SUCCESS)
            {
                // The event's result keeps the TBEventArgs default unless the parsed code differs
                // from success.
                TBEventArgs eArgs = new TBEventArgs(BusinessDef.RT_FeedBack);
             
                m_userfbreq.getResponseObj();
                Dictionary<String, Object> datastruct = auctionResult;
                object oerrCode = "";
                string errorinfo = "";
                
                // Starts as parse failure, so a response without errCode is reported as failed;
                // e.g. an empty dictionary yields RESULT_PARSE_FAILED with the transport
                // description.
                TbResultCode m_code = TbResultCode.RESULT_PARSE_FAILED;
                if(datastruct.TryGetValue("errCode", out oerrCode))
                {
                    m_code = (TbResultCode)oerrCode;
                }

                object oErrorInfo;
                if(datastruct.TryGetValue("errorinfo", out oErrorInfo))
                {
                    errorinfo = Convert.ToString(oErrorInfo);
                }
                
                // TryGetValue sets oErrorInfo to null when the key is missing, so the transport
                // description is kept in that case.
                if(oErrorInfo != null)
                {
                    description = errorinfo;
                }
                
                if(m_code != TbResultCode.RESULT_SUCCESS)
                {
                    eArgs.m_Result = m_code;
                }
                
                eArgs.m_Description = description;
                eArgs.m_Context = context;
                
                OnHandleTBEvent(eArgs);
            }
            else
            {
                // Transport-level failures skip the parsing above and go straight to the base
                // handler.
                base.AsyncRequestCallback(reqType, result, description, context, auctionResult);
            }
        }
    }
}
