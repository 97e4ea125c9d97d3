/*
 * Parses the reply of the address-list API into a dictionary holding errCode, resultData and,
 * where set, Status and errorinfo. The constructor fixes the request type, the host, the API name
 * and a JSON request builder signed with APP_ID. SyncPaser then turns the returned JSON into a
 * list of AddressListItem objects.
 */
using System;
using System.Collections.Generic;
using com.norvalia.common;
using Newtonsoft.Json.Linq;
using com.norvalia.belrivia;
using Newtonsoft.Json;
using System.Windows.Resources;
using System.Windows;

namespace com.norvalia.communication
{
    public class GetAddressConnHelper : ConnectorHelper 
    {
        public GetAddressConnHelper() : base(null)
        {
            this.ReqType= TaoApiRequestType.TAOAPITYPE_GETADDRESS;
            this.requestHostUrl = "http://api.m.market.example/rest/api3.do?";
            SetParam("api", "com.norvalia.mtop.deliver.getAddressList");
			Builder = new JsonReqBuilder(SignElementType.APP_ID);

        }

        public override Dictionary<String, Object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> paserDict = new Dictionary<string, Object>();
			List<Object> addressList = new List<Object>();
            switch (reqType)
            {
                case TaoApiRequestType.TAOAPITYPE_GETADDRESS:
                    {
                        try
						{
							JObject json = (JObject)jsonObj;
							// ParseJsonRet fills the error fields and reports success;
							// ADDRESS_EMPTY is passed to it as an extra code.
							bool resultSuccess = ParseJsonRet(paserDict, json, new List<string> { "ADDRESS_EMPTY" });
							JToken pages = json.SelectToken("data");
							if (null != pages && resultSuccess) {
									paserDict["errCode"] = TbErrorCode.SUCCESS;
									var jarray =  pages.SelectToken("addressList")  as JArray;
									// An empty list still counts as success: Status is set to
									// ADDR_LIST_EMPTY, and the loop below adds nothing.
									if(jarray.Count == 0){
										paserDict["Status"] = TbResultCode.ADDR_LIST_EMPTY;
									}
									string ab = Tools.ToString(pages.SelectToken("addressList"));
									
									List<AddressListItem> reslist = (List<AddressListItem>)Newtonsoft.Json.JsonConvert.DeserializeObject(ab, typeof(List<AddressListItem>));
									foreach(AddressListItem tempitem in reslist){
									    addressList.Add(tempitem);
									}
							}
							else {
								// Defaults are written only where ParseJsonRet left the code or
								// message empty, so its own error details are kept.
								if(Tools.IsNullOrEmpty(paserDict["errCode"].ToString())){
									paserDict["errCode"] = TbResultCode.DATA_PARSER_ERROR;
								}
								if(Tools.IsNullOrEmpty((String)paserDict["errorinfo"])){
									paserDict["errorinfo"] = "获取收货地址失败";
								}
							}
						}
						catch (Exception e)
						{
                            LogMgr.log(LogMgr.LOG_ERROR, "获取收货地址:" + e.ToString());
							// A JSON shape mismatch, including a reply that is not a JObject, ends
							// up here.
							paserDict["errCode"] = TbErrorCode.DATA_PARSER_ERROR;
                        }
                        break;
                    }

                default:
                    {
                        paserDict["errCode"] = TbErrorCode.DATA_PARSER_ERROR;
                        break;   
                    }
            }

            // resultData is set on every path, and is empty when parsing failed, so callers can
            // cast it to List<Object> without a null check.
            paserDict["resultData"] = addressList;
            return paserDict;
        }
    }
}
