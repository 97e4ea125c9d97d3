/*
 * Sends an update check to a fixed api with the null sign-element type and parses the reply into
 * an UpdateDoItem. For RT_CloudSync the six fields under data are copied as strings; a missing
 * data node leaves the item as constructed. Any other request type, or an exception while parsing,
 * gives errCode RESULT_PARSE_FAILED, and resultData always holds the item, filled or not.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using Newtonsoft.Json;

using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class UpdateDoConnHelper : ConnectorHelper
    {
        public UpdateDoConnHelper() : base(null)
        {
            base.ReqType = BusinessDef.RT_CloudSync;

            requestHostUrl = "http://api.mobile.example/rest/api2.do?";
            
            SetParam("api", "com.norvalia.client.sys.updatecheck");
            base.Builder = new JsonReqBuilder(SignElementType.SIGNELEMENT_TYPE_NULL);
        }

        public override Dictionary<string, Object> SyncPaser(object jsonObj, Int32 reqType)
        {
            Dictionary<string, Object> resultDic = new Dictionary<string, Object>();
            
            UpdateDoItem itemData = new UpdateDoItem();

            // Checks the reqType argument, which has to equal the RT_CloudSync set in the
            // constructor to be parsed.
            if(reqType == BusinessDef.RT_CloudSync)
            {
                try
                {
                    JObject jobj = (JObject)jsonObj;
                    jobj.SelectToken("ret");
                    resultDic["errCode"] = 0;
                    JToken jsubObj = jobj.SelectToken("data");
                    if(jsubObj != null)
                    {
                        // Each field is read by its own name under data and kept as text,
                        // including isupdate and size.
                        itemData.desc = com.norvalia.common.Tools.ToString(jsubObj.SelectToken("desc"));
                        itemData.isupdate = com.norvalia.common.Tools.ToString(jsubObj.SelectToken("isupdate"));
                        itemData.currentver = com.norvalia.common.Tools.ToString(jsubObj.SelectToken("currentver"));
                        itemData.url = com.norvalia.common.Tools.ToString(jsubObj.SelectToken("url"));
                        itemData.enf = com.norvalia.common.Tools.ToString(jsubObj.SelectToken("enf"));
                        itemData.size = com.norvalia.common.Tools.ToString(jsubObj.SelectToken("size"));
                    }
                    else
                    {
                        if(Tools.IsNullOrEmpty(resultDic["errCode"].ToString()))
                        {
                            resultDic["errCode"] = TbResultCode.RESULT_PARSE_FAILED;
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Only the stack trace is logged, without the exception message.
                    LogMgr.log(LOG_TYPE.LOG_USER, ex.StackTrace);
                    resultDic["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
                }
            }
            else
            {
                resultDic["errCode"] = (int)TbResultCode.RESULT_PARSE_FAILED;
            }
            // The item is stored whether or not parsing succeeded.
            resultDic["resultData"] = itemData;
            return resultDic;
        }
    }
}
