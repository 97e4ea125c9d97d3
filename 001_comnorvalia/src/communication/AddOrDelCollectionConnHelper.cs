/*
 * Builds and parses requests that add or remove an item or a shop from the collection, one of four
 * operations chosen by the request type given to the constructor. The constructor sets a shared
 * API name and picks the function parameter for that operation. SyncPaser maps the stored ReqType
 * to a label used in error messages, then runs the base ParseJsonRet. It reports code 0 only when
 * the ret check passed and the reply has a data node. On failure it fills in a default server-data
 * error and a label-based message when the base did not set them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    /// <summary>
    /// 添加或删除收藏的通信助手
    /// </summary>
    public class AddOrDelCollectionConnHelper : ConnectorHelper
    {
        /// <summary>
        /// An unlisted reqType sets no function parameter, but it still gets the API name and the
        /// signing builder.
        /// </summary>
        public AddOrDelCollectionConnHelper( int reqType )
            : base( null )
        {
            base.ReqType = reqType;
            base.requestHostUrl = LocalUrlConfig.BaseUrl + "?";
            SetParam( API_CONST.API,API_CONST.API_ADDORDEL_COLLECTION );
            switch ( base.ReqType )
            {
                case CommandID.DO_ADD_AUCTION_COLLECTION:
                    {
                        SetMtopApiParams( API_CONST.API_FUNC_COMMON, API_CONST.API_FUNC_ADD_AUCTION );
                    }
                    break;
                case CommandID.DO_ADD_SHOP_COLLECTION:
                    {
                        SetMtopApiParams( API_CONST.API_FUNC_COMMON, API_CONST.API_FUNC_ADD_SHOP );
                    }
                    break;
                case CommandID.DO_DEL_AUCTION_COLLECTION:
                    {
                        SetMtopApiParams( API_CONST.API_FUNC_COMMON, API_CONST.API_FUNC_DEL_AUCTION );
                    }
                    break;
                case CommandID.DO_DEL_SHOP_COLLECTION:
                    {
                        SetMtopApiParams( API_CONST.API_FUNC_COMMON, API_CONST.API_FUNC_DEL_SHOP );
                    }
                    break;
            }

            // All four operations use the builder that signs with the session id.
            base.Builder = new JsonReqBuilder( SignElementType.HAS_AUTO_SIGN_WHITM_SID );
        }

        public override Dictionary<string, object> SyncPaser( object jsonObj, int reqType )
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            string webFuction = "";
            // Switches on the stored ReqType, not the reqType argument. Any other value returns
            // RESULT_PARSE_ERROR at once without reading jsonObj.
            switch ( base.ReqType )
            {
                case CommandID.DO_ADD_AUCTION_COLLECTION:
                    {
                        webFuction="收藏宝贝";
                        break;
                    }
                case CommandID.DO_ADD_SHOP_COLLECTION:
                    {
                        webFuction="收藏店铺";
                        break;
                    }
                case CommandID.DO_DEL_AUCTION_COLLECTION:
                    {
                        webFuction="删除宝贝";
                        break;
                    }
                case CommandID.DO_DEL_SHOP_COLLECTION:
                    {
                        webFuction="删除店铺";
                        break;
                    }
                default:
                    {
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_PARSE_ERROR;
                        return res;
                    }
                   
            }

            try
            {
                // A reply that is not a JObject throws InvalidCastException here, and the catch
                // turns it into RESULT_PARSE_ERROR.
                JObject jsonRootObj = (JObject)jsonObj;
                bool bparse = base.ParseJsonRet( res, jsonRootObj );
                JToken data =  jsonRootObj.SelectToken(SynConst.JO_DATA ); //成功为success
                if ( null != data && bparse != false)
                {
                    res[SynConst.JO_ERR_CODE] = 0;  //成功
                }
                else
                {
                    // These reads assume the base ParseJsonRet left both keys in res. A missing
                    // key throws KeyNotFoundException, which the catch turns into
                    // RESULT_PARSE_ERROR.
                    if ( Tools.IsNullOrEmpty( res[SynConst.JO_ERR_CODE].ToString() ) )
                    {
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_SERVER_DATA_ERROR;
                    }
                    if ( Tools.IsNullOrEmpty( ( string )res["errorinfo"] ) )
                    {
                        // For example, an add-item request yields "收藏宝贝失败", the label followed by
                        // the word "失败".
                        res["errorinfo"] = webFuction + "失败";
                    }                    
                }
            }
            catch ( Exception e )
            {
                LogMgr.log( LogMgr.ERR, webFuction+":" + e.ToString() );
                res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_PARSE_ERROR; //解析失败
            }
            return res;
        }
    }
}
