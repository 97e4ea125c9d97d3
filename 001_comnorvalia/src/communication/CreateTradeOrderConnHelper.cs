/*
 * Creates a trade order through an MTOP call signed with the session id and parses the reply into
 * a CreateTradeOrderItem. SyncPaser runs the base ParseJsonRet. Only when that passes and a data
 * node exists does it set error code 0 and deserialize the data node. Otherwise it supplies a
 * default error code and the message "创建交易订单失败" where the base left them empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    public class CreateTradeOrderConnHelper : ConnectorHelper
    {
        public CreateTradeOrderConnHelper()
            : base( null )
        {
            // The request type is fixed, so SyncPaser parses only when called with
            // DO_ORDERPAY_CREATE_TRADEORDER; any other code yields RESULT_PARSE_ERROR.
            base.ReqType = CommandID.DO_ORDERPAY_CREATE_TRADEORDER;
            base.requestHostUrl = LocalUrlConfig.BaseUrl + "?";
            SetParam( API_CONST.API, API_CONST.API_CREATE_TRADEORDER);

            //请求是MTOP 的情况下，把所有的请求都放在ProtocolParam，然后自动转化MTOP的参数格式
            base.Builder = new JsonReqBuilder( SignElementType.HAS_AUTO_SIGN_WHITM_SID );
        }

        public override Dictionary<string, object> SyncPaser( object jsonObj, int reqType )
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            CreateTradeOrderItem orderItem = new CreateTradeOrderItem();

            switch ( reqType )
            {
                case CommandID.DO_ORDERPAY_CREATE_TRADEORDER:
                    {
                        try
                        {
                            JObject jsonRootObj = (JObject)jsonObj;
                            bool bparse = base.ParseJsonRet( res, jsonRootObj );

                            JToken data = jsonRootObj.SelectToken( SynConst.JO_DATA );
                            if ( null != data && bparse != false )
                            {
                                res[SynConst.JO_ERR_CODE] = 0;

                                // Selects the same data node checked above and deserializes it as
                                // a CreateTradeOrderItem.
                                string itemString =  Tools.ToString( jsonRootObj.SelectToken( SynConst.JO_DATA ) );
                                CreateTradeOrderItem item = JsonConvert.DeserializeObject<CreateTradeOrderItem>( itemString );
                                orderItem = item;                                
                            }
                            else
                            {
                                // Reads both keys directly, so a key the base ParseJsonRet did not
                                // write throws KeyNotFoundException, which the catch turns into
                                // RESULT_PARSE_ERROR.
                                if ( Tools.IsNullOrEmpty( res[SynConst.JO_ERR_CODE].ToString() ) )
                                {
                                    res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_SERVER_DATA_ERROR;
                                }
                                if ( Tools.IsNullOrEmpty( ( string )res["errorinfo"] ) )
                                {
                                    res["errorinfo"] = "创建交易订单失败";
                                }
                            }
                        }
                        catch ( Exception e )
                        {
                            LogMgr.log( LogMgr.ERR, "创建交易订单:" + e.ToString() );
                            res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_PARSE_ERROR;
                        }
                        break;
                    }
                default:
                    {
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_PARSE_ERROR;
                        break;
                    }
            }
            // Set after the switch, so failed and unexpected cases return the empty item created
            // at the start.
            res[SynConst.K_RESULTDATA] = orderItem;
            return res;
        }
    }
}
