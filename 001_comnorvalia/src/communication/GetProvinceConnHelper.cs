/*
 * Connector for the get-province call. The constructor fixes the request type, host and api name
 * and signs requests with a check-token builder, and SyncPaser turns the JSON reply into a result
 * map. The map always gets a resultData list, which holds DivisionItem objects only when the reply
 * parsed as successful and carried data. errCode is set to 0 on that success and to RESULT_FAILED
 * on an exception or an unknown reqType.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class GetProvinceConnHelper : ConnectorHelper
    {
        /// <summary>
        /// province connection helper construcutor
        /// </summary>
        public GetProvinceConnHelper()
            : base(null)
        {
            this.ReqType = (int)ConnectionManager.netType.GET_PROVINCE_DIVISION;
            this.requestHostUrl = "http://api.mobile-shop.example/rest/api3.do?";
            SetParam("api", "com.norvalia.mtop.deliver.getProvince");
            //此处sign类型为checktoken
            this.Builder = new JsonReqBuilder(SignElementType.CHECK_TOKEN);
        }
        
        /// <summary>
        /// parse data
        /// </summary>
        /// <param name="jsonObj">object</param>
        /// <param name="reqType">int</param>
        /// <returns></returns>
        public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
        {
            Dictionary<String, Object> mResultMapData = new Dictionary<String, Object>();
            List<Object> list = new List<Object>();
            switch (reqType)
            {
                //获取省份
                case (int)ConnectionManager.netType.GET_PROVINCE_DIVISION:
                    {
                        try
                        {
                            JObject objs = (JObject)jsonObj;
                            // ParseJsonRet is given the map, and its bool result decides success.
                            // When data is missing or bret is false, no errCode is written here,
                            // so the map keeps whatever ParseJsonRet left in it.
                            bool bret = ParseJsonRet(mResultMapData, objs);

                            JToken data = objs.SelectToken("data");

                            if (data != null)
                            {
                                if (bret)
                                {
                                    mResultMapData["errCode"] = 0;
                                    // The province token is turned back into a string,
                                    // deserialized as a JSON array of DivisionItem, and then
                                    // copied into the untyped list.
                                    string province = Tools.ToString(data.SelectToken("province"));
                                    List<DivisionItem> provinceList = JsonConvert.DeserializeObject<List<DivisionItem>>(province);
                                    foreach (DivisionItem _temp in provinceList)
                                    {
                                        list.Add(_temp);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMgr.log((int)LogLevel.ERROR, ex.StackTrace);
                            mResultMapData["errCode"] = (int)TbResultCode.RESULT_FAILED;
                        }
                    }
                    break;
                default:
                    mResultMapData["errCode"] = (int)TbResultCode.RESULT_FAILED;
                    break;
            }

            mResultMapData["resultData"] = list;

            return mResultMapData;
        }
    }
}
