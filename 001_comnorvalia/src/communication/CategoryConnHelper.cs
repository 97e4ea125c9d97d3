/*
 * Builds and parses a category-list request. The constructor fixes request type 207, the endpoint
 * and the api name, and selects a JSON builder with SignElementType.NONE. SetBusinessParam and
 * SetPageSizeAndNo put the search text, catalogue id and paging values on the ApiRequest.
 * SyncPaser turns the JSON reply into a dictionary that carries errCode, pageInfo and resultData
 * entries.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.belrivia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    public class CategoryConnHelper : ConnectorHelper
    {
        public CategoryConnHelper()
            : base(null)
        {
            ReqType = 207;
            requestHostUrl = "http://api.m.shop.example/rest/api3.do?";
            SetParam("api", "com.norvalia.search.api.getCategory");

            this.Builder = new JsonReqBuilder(SignElementType.NONE);
        }

        public override void SetBusinessParam(Object param, ApiRequest apiReq)
        {
            // param must be a CategoryParam, otherwise the cast throws InvalidCastException. catId
            // is removed first so that a blank id on a later call does not resend the previous
            // one.
            CategoryParam catParam = (CategoryParam)param;
            string keyValue = catParam.m_KeyValue;
            string catId = catParam.m_catId;

            apiReq.removeMtopParam(PROTOCOL_PARAM_CATID);
            if (catId != null && catId != "")
            {
                apiReq.setMtopApiParams(PROTOCOL_PARAM_CATID, catId);
            }
            // The search text is always sent under q.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_DATA, keyValue);
        }

        public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
        {
            // start is sent as nextIndex and len as pageSize.
            apiReq.setMtopApiParams(PROTOCOL_PARAM_STARTINDEX, start);
            apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE, len);
        }

        public override Dictionary<string, Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<string, Object> dicRet = new Dictionary<string, Object>();
            List<Object> list = new List<Object>();

            switch (reqType)
            {
                case 207:
                    {
                        try
                        {
                            JObject viewJObj = (JObject)jsonObj;
                            // ParseJsonRet fills the common result fields into dicRet and reports
                            // success; category data is read only when it succeeded and data is
                            // present.
                            bool result = ParseJsonRet(dicRet, viewJObj);

                            JToken defaultToken = viewJObj.SelectToken("data");
                            if (defaultToken != null && result)
                            {
                                var temps = defaultToken.SelectToken("categoryData");
                                string strNextIndex = Tools.ToString(temps.SelectToken("nextIndex"));
                                // The has-next value is 1 when bottom is false and 0 otherwise.
                                // For example, bottom false with nextIndex "20" gives PageInfo(0,
                                // 1, 20). A non-numeric nextIndex makes int.Parse throw, which
                                // ends in the catch.
                                bool isBottom = Tools.ToBoolean(temps.SelectToken("bottom"));
                                string strHasNext = "";
                                if (!isBottom)
                                {
                                    strHasNext = "1";
                                }
                                dicRet["pageInfo"] = new PageInfo(0, int.Parse(Tools.IsNullOrEmpty(strHasNext) ? "0" : strHasNext), int.Parse(strNextIndex));

                                JArray jarr = temps.SelectToken("catList") as JArray;
                                int sellerNum = jarr.Count;
                                dicRet["errCode"] = TbResultCode.RESULT_NOERROR;
                                string jsonStr = Tools.ToString(temps.SelectToken("catList"));
                                // catList is turned back into text, deserialized as CategoryItem
                                // objects, and then copied into the untyped list returned under
                                // resultData.
                                List<CategoryItem> lst = JsonConvert.DeserializeObject<List<CategoryItem>>(jsonStr);
                                foreach (CategoryItem item in lst)
                                {
                                    list.Add(item);
                                }

                            }
                            else
                            {
                                // On failure, the default errCode and message are filled in only
                                // where ParseJsonRet left them empty.
                                if (Tools.IsNullOrEmpty(dicRet["errCode"].ToString()))
                                {
                                    dicRet["errCode"] = TbResultCode.RESULT_PARSER_ERROR;
                                }
                                if (Tools.IsNullOrEmpty((string)dicRet["errorinfo"]))
                                {
                                    dicRet["errorinfo"] = "取得类目列表失败！";
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            // Exceptions are logged and swallowed. dicRet keeps whatever was set
                            // before the throw, and resultData is still added.
                            LogMgr.log(1,
                                "取得类目列表失败！" + err.ToString());
                        }
                    }
                    break;
                default:
                    {
                        // Any other request type yields only a parser error and an empty list.
                        dicRet["errCode"] = TbResultCode.RESULT_PARSER_ERROR;
                    }
                    break;
            }

            dicRet["resultData"] = list;
            return dicRet;
        }
        
        /**
        * 这些是服务端接受的参数定义，ui层不要引用此，以免和其他business和协议冲突。
        */
        static string PROTOCOL_PARAM_DATA = "q";
        /// <summary>
        /// SetBusinessParam removes catId and adds it again on each request. nextIndex shares its
        /// name with the field that SyncPaser reads from the reply.
        /// </summary>
        static string PROTOCOL_PARAM_CATID = "catId";
        static string PROTOCOL_PARAM_STARTINDEX = "nextIndex";
        static string PROTOCOL_PARAM_PAGESIZE = "pageSize";

    }

}
