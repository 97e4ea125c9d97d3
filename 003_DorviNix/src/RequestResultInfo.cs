/*
 * Enums describing the outcome and mode of a request. RequestResult splits failure into separate
 * cases, including timeouts, cancellation, a login requirement and login errors. ReqResultStatus
 * is the coarse unknown, failed or successed form, and RunMethodStatus tracks a method's run
 * state.
 */
using System.Windows.Controls;
namespace DorviNix
{
    public enum RequestResult
    {
        Successed,//通信成功
        Failed_NoResult,//通讯成功，但无数据
        Failed_RequestConnOverTime,//通信超时
        Failed_RequestConnError,//通信错误(站点内部错误)
        Failed_RequestCancel,//通信被取消
        Failed_RequestUnKnown,//未知状态
        Failed_RequestNeedLogin,//请求UI错误,需要登录
        Failed_Request_Login_UserNameOrPasswordError,//服务器返回:用户名或密码错误
        Failed_Request_Login_CheckcodeError,//服务器返回:验证码错误
    }
    public enum ReqResultStatus {
        /// <summary>
        /// Explicitly zero, so a default or uninitialised ReqResultStatus reads as UnKnow rather
        /// than Failed or Successed.
        /// </summary>
        UnKnow=0,
        Failed,
        Successed
    };
    
    //请求方式枚举=(Refresh+UI刷新;Init+UI初始化)
    public enum RequestMode
    {
        Refresh,
        Init
    }
    
    //方法执行状态
    public enum RunMethodStatus
    {
        Started,
        Paused,
        Running,
        Completed,
    }
}
