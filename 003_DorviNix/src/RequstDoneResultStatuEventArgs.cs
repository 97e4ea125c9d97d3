/*
 * Event arguments that turn a request outcome into a RequestResult, a user-facing Description, a
 * RequestMode and the method name. The first constructor maps a TbResultCode. It overwrites the
 * description for connection timeouts and errors, and fills in a generic error text when none is
 * left. The second constructor maps a list-model status and sets only the method, result and, for
 * the two failure statuses, the description.
 */
using System;
using com.norvalia.belrivia;
using LanroVik.Core;
using com.norvalia.common;

namespace DorviNix
{
    /// <summary>
    /// 页面数据请求返回请求状态参数
    /// </summary>
    public class RequstDoneResultStatuEventArgs : EventArgs
    {
        public TbResultCode ResultCode { get; private set; }

        public string Method { get; private set; }

        /// <summary>
        /// 消息，用于返回给用户
        /// </summary>
        public string Description { get; private set; }

        public RequestResult RequestResult { get; private set; }

        /// <summary>
        /// 请求类型
        /// </summary>
        public RequestMode RequestMode { get; private set; }

        /// <summary>
        /// 函数包装
        /// </summary>
        /// <param name="method"></param>
        /// <param name="resultcode"></param>
        /// <param name="description"></param>
        /// <param name="mode"></param>
        public RequstDoneResultStatuEventArgs(string method, TbResultCode resultcode, string description, object mode = null)
        {
            // A null or empty description leaves Description null, so the branches and the final
            // check below can supply one.
            if (!string.IsNullOrEmpty(description))
            {
                this.Description = description;
            }
            // TBR_NO_DATA is caught here and counts as Successed, together with SUCCESS and a
            // cache hit.
            if (resultcode == TbResultCode.SUCCESS || resultcode == TbResultCode.TBR_GET_CACHE_SUCCESS || resultcode == TbResultCode.TBR_NO_DATA)
            {
                this.RequestResult = DorviNix.RequestResult.Successed;
            }
            else if (resultcode == TbResultCode.TBR_NO_DATA)
            {
                this.RequestResult = DorviNix.RequestResult.Failed_NoResult;
            }
            else if (resultcode == TbResultCode.TBR_CONN_OVERTIME)
            {
                this.RequestResult = DorviNix.RequestResult.Failed_RequestConnOverTime;
                // Connection timeouts and connection errors replace any description the caller
                // passed with the network-failure text.
                Description = "网络连接失败，请稍后重试！";
            }
            else if (resultcode == TbResultCode.TBR_CONN_ERROR)
            {
                this.RequestResult = DorviNix.RequestResult.Failed_RequestConnError;
                Description = "网络连接失败，请稍后重试！";
            }
            else if (resultcode == TbResultCode.TBR_CONN_CANCLE)
            {
                this.RequestResult = DorviNix.RequestResult.Failed_RequestCancel;
            }
            else if (resultcode == TbResultCode.TBR_NEED_LOGIN_FIRST)
            {
                this.RequestResult = DorviNix.RequestResult.Failed_RequestNeedLogin;
            }
            else if (resultcode == TbResultCode.TBR_LOGIN_USERNAME_OR_PASSWORD_ERROR)
            {
                this.RequestResult = DorviNix.RequestResult.Failed_Request_Login_UserNameOrPasswordError;
            }
            else if (resultcode == TbResultCode.TBR_LOGIN_CHECKCODE_ERROR)
            {
                this.RequestResult = DorviNix.RequestResult.Failed_Request_Login_CheckcodeError;
            }
            else
            {
                // Any code not listed above falls here and keeps the caller's description if one
                // was given.
                this.RequestResult = DorviNix.RequestResult.Failed_RequestUnKnown;
                if (string.IsNullOrEmpty(Description))
                {
                    Description = "获取数据错误！";
                }
            }
            // The comparison uses ToString text, so both the enum value Refresh and the string
            // "Refresh" give Refresh. Null or anything else gives Init.
            if (mode != null && mode.ToString() == RequestMode.Refresh.ToString())
            {
                this.RequestMode = RequestMode.Refresh;
            }
            else
            {
                this.RequestMode = RequestMode.Init;
            }



            // This default applies to every result, success included. For example, SUCCESS with a
            // null description ends with the generic error text.
            if (string.IsNullOrEmpty(Description))
            {
                Description = "获取数据错误！";

            }
            this.ResultCode = resultcode;
            this.Method = method;
        }

        /// <summary>
        /// 函数转换
        /// </summary>
        /// <param name="method"></param>
        /// <param name="statu"></param>
        public RequstDoneResultStatuEventArgs(string method, LanroVik.ViewModels.TBPageListBoxModelStatus statu)
        {
            // Any other status, such as NoData, leaves RequestResult, Description, ResultCode and
            // RequestMode at their defaults.
            if (statu == LanroVik.ViewModels.TBPageListBoxModelStatus.GetDataError)
            {
                this.Description = "网络连接失败，请稍后重试！";
                this.RequestResult = DorviNix.RequestResult.Failed_RequestConnError;
            }
            else if (statu == LanroVik.ViewModels.TBPageListBoxModelStatus.WaitToAddListItems)
            {
                this.RequestResult = DorviNix.RequestResult.Successed;
            }
            else if (statu == LanroVik.ViewModels.TBPageListBoxModelStatus.NoNetworkConnection)
            {
                this.Description = "网络连接失败，请稍后重试！";
                // No network is reported as Failed_RequestUnKnown, with the same network-failure
                // text as GetDataError.
                this.RequestResult = DorviNix.RequestResult.Failed_RequestUnKnown;
            }
            this.Method = method;
        }
    }
}
