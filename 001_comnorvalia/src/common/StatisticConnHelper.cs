/*
 * Sets up a statistics request whose full URL is supplied by the caller and whose body is built by
 * JsonBaseReqBuilder. Its parser discards every response.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polenter.Serialization;
using com.norvalia.common;
using System.Windows.Threading;
using com.norvalia.belrivia;
using com.norvalia.communication;

namespace com.norvalia.common
{
    /**this class is used for the statistic broadcast receive and send**/
    public class StatisticConnHelper : ConnectorHelper
    {
        public StatisticConnHelper()
            : base(null)
        {
            ReqType = (int)RequestType.NEWPIE_STATISTIC;
            Builder = new JsonBaseReqBuilder();
        }

        //用于设置完整的url请求地址
        private String m_FullURL = "";
        /// <summary>
        /// Must be called before the URL is read. Otherwise GetRequestFullUrl returns "".
        /// </summary>
        public void setFullURL(String url)
        {
            m_FullURL = url;
        }

        //重写父类方法
        public override String GetRequestFullUrl()
        {
            return m_FullURL;
        }

        /// <summary>
        /// Returns an empty dictionary for any input. It contains neither an error code nor a
        /// RESULT_DATA entry.
        /// </summary>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<String, Object> result = new Dictionary<String, Object>();
            return result; ;
        }
    }
}
