/*
 * Fetches a user's information by nick and keeps the result. fetchData creates the ApiRequest on
 * first use, registers this object as observer, sets the nick parameter and sends the request.
 * AsyncRequestCallback handles the SYNC_ACCOUNTINFO reply: it unregisters and, on success, stores
 * the resultData entry, which getUserInfo then returns. getUserInfo returns null until a
 * successful reply arrives, and every callback is forwarded to base.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInfoImp:BaseBusiness
    {
        private ApiRequest m_UserInfoReq = null;
        private UserInfoItem m_UserInfo = null;
        private UserInfoParam m_Params = new UserInfoParam();

        public UserInfoImp()
            : base()
        {

        }

        public void SetNick(string nick)
        {
            // Writes into the current m_Params object, so a later SetParams call replaces this
            // nick.
            m_Params.nick = nick;
        }

        public override void SetParams(BaseParam param)
        {
            // The as cast sets m_Params to null when param is not a UserInfoParam.
            m_Params = param as UserInfoParam;
        }

        /// <summary>
        /// 拉取用户头像相关数据
        /// </summary>
        public TbResultCode fetchData(object context = null)
        {

            if (m_UserInfoReq == null)
            {
                m_UserInfoReq = new ApiRequest(new UserInfoConnHelper());
            }
            // Registered on every fetch because the callback removes the observer after each
            // reply.
            m_UserInfoReq.registerObserver(this);
            m_UserInfoReq.setParam("nick", m_Params.nick);
            m_UserInfoReq.SendApiRequest(context, 3);

            return TbResultCode.RESULT_CONNECTING;
        }


        /// <summary>
        /// 获取用户信息
        /// </summary>
        public UserInfoItem getUserInfo()
        {
            return m_UserInfo;
        }



        /// <summary>
        /// 接受request请求的响应方法
        /// </summary>
        override public void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            switch (reqType)
            {
                case ReqEvents.SYNC_ACCOUNTINFO:
                    {
                        // Unregistered before the result check, so failed replies also stop
                        // further notifications.
                        if (m_UserInfoReq != null)
                        {
                            m_UserInfoReq.removeObserver(this);
                        }

                        if (resultInt == TbResultCode.RESULT_SUCCESS)
                        {
                            // On failure m_UserInfo is left as it was, so an earlier successful
                            // result stays available.
                            m_UserInfo = (UserInfoItem)auctionResult["resultData"];
                        }
                    }
                    break;

                default:
                    break;
            }

            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }
    }
}
