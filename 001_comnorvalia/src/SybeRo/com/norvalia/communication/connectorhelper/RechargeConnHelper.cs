/*
 * Builds and parses three recharge requests, chosen by a request-type code. The constructor fixes
 * the endpoint, API name, extra parameters and request builder for that type. SyncPaser later
 * turns the JSON reply into a result dictionary. It first runs this class's own ParseJsonRet over
 * the reply's "ret" array, which decides success and records an error code and message. Only on
 * success does it dispatch to one of three Paser_ methods, and each of these deserializes part of
 * the "data" node into a recharge object stored under the result-data key. SyncPaser switches on
 * its reqType argument, not on the ReqType stored by the constructor, so callers must pass the
 * matching code to both.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.communication;
using SybeRo.com.norvalia.belrivia.DataObject;


namespace SybeRo.com.norvalia.communication.connectorhelper
{
    public class RechargeConnHelper : ConnectorHelper
    {
        /// <summary>
        /// Passes null to the base, then sets ReqType, URL, parameters and Builder according to the
        /// type. For a reqType outside the three listed codes, this constructor sets no URL, API
        /// name or Builder.
        /// </summary>
        public RechargeConnHelper( int reqType )
            : base( null )
        {
            base.ReqType = reqType;
            switch ( reqType )
            {
                case CommandID.DO_RECHARGE_GET_CATEGORY_LIST:
                    {
                        base.requestHostUrl = LocalUrlConfig.BaseUrl + "?";
                        SetParam( API_CONST.API, "mtop.ecard.charge.getChargeCatList" );
                        SetParam( "v", "*" );

                        // 充值品类+销售品 一次请求
                        SetMtopApiParams( "type", ChargeConstant.RCG_STATIC_TRADETYPE );
                        SetMtopApiParams( "hasFaceValues", "1" );

                        base.Builder = new JsonReqBuilder( SignElementType.NO_AUTO_SIGN );
                    }
                    break;

                case CommandID.DO_RECHARGE_GET_ITEM_INFO:
                    {
                        base.requestHostUrl = LocalUrlConfig.BaseUrl + "?";
                        // Only the API name and builder are set for this type; this constructor
                        // adds no version or trade-type parameter here.
                        SetParam( API_CONST.API, "mtop.ecard.charge.getMobileEcardItemInfo" );
                        base.Builder = new JsonReqBuilder( SignElementType.NO_AUTO_SIGN );
                    }
                    break;

                case CommandID.DO_RECHARGE_CREATE_ORDER:
                    {
                        base.requestHostUrl = LocalUrlConfig.BaseUrl + "?";
                        SetParam( API_CONST.API, "com.norvalia.twc.api.charge.createOrder" );
			            SetParam( "v", "*" );
                        // The ttid value is sent twice: once as a top-level parameter here, and
                        // once inside the MTOP API parameters two lines below.
                        SetParam( "ttid", BaseConfigRes.Ttid );

                        SetMtopApiParams( "type", ChargeConstant.RCG_STATIC_TRADETYPE );
                        SetMtopApiParams( "ttid", BaseConfigRes.Ttid );

                        // Order creation is the only one of the three built with
                        // HAS_AUTO_SIGN_WHITM_SID; the two lookups use NO_AUTO_SIGN.
                        base.Builder = new JsonReqBuilder( SignElementType.HAS_AUTO_SIGN_WHITM_SID );
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Always returns a dictionary. A null jsonObj gives an empty one with no error code. A
        /// non-JObject becomes null through the as-cast, so ParseJsonRet returns false and only the
        /// zero error code remains. Exceptions are logged and swallowed, and res keeps whatever
        /// keys were written before the throw.
        /// </summary>
        public override Dictionary<string, object> SyncPaser( object jsonObj, int reqType )
        {
            Dictionary<string, object> res = new Dictionary<string, object>();

            try
            {
                if ( null != jsonObj )
                {
                    JObject jsonRootObj = jsonObj as JObject;
                    // Preset to 0 so that a reply whose "ret" array reports success keeps 0.
                    // ParseJsonRet overwrites it on recognized failures. A reply with no "ret"
                    // array also keeps 0, but no result data is added.
                    res[SynConst.JO_ERR_CODE] = 0;
                    if ( ParseJsonRet( res, jsonRootObj ) )
                    {
                        // The Paser_ return values are ignored. When the expected node is missing,
                        // the dictionary simply has no result-data key.
                        switch ( reqType )
                        {
                            case CommandID.DO_RECHARGE_GET_CATEGORY_LIST:
                                Paser_GetChargeCategoryList( jsonRootObj, res );
                                break;

                            case CommandID.DO_RECHARGE_GET_ITEM_INFO:
                                Paser_GetMobileEcardInfo( jsonRootObj, res );
                                break;

                            case CommandID.DO_RECHARGE_CREATE_ORDER:
                                Paser_OrderInfo( jsonRootObj, res );
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
            catch ( Exception e )
            {
                LogMgr.fatal( "RechargeConnHelper.cs: ParseJsonRet() Message  : " + e.Message );
                LogMgr.fatal( "RechargeConnHelper.cs: ParseJsonRet() Exception: " + e.StackTrace );
            }

            return res;
        }

        #region Protected method

        /// <summary>
        /// Reads data.catData, turns it back into a string and deserializes it as a list of
        /// RechargeCategoryItem. Returns true only when both data and catData exist. A
        /// deserialization failure propagates to SyncPaser's catch.
        /// </summary>
        protected bool Paser_GetChargeCategoryList( JObject jsonObj, Dictionary<string, object> dict )
        {
            bool b_res = false;
            if ( null != jsonObj && null != dict )
            {
                JToken data = jsonObj.SelectToken( SynConst.JO_DATA );
                if ( null != data )
                {
                    JToken catData = data.SelectToken( "catData" );
                    if ( null != catData )
                    {
                        string ListStr = Tools.ToString( catData );
                        List<RechargeCategoryItem> RechargeCategoryDeserialize = JsonConvert.DeserializeObject<List<RechargeCategoryItem>>( ListStr );
                        List<RechargeCategoryItem> Orders = RechargeCategoryDeserialize;
                        dict[SynConst.K_RESULTDATA] = Orders;
                        b_res = true;
                    }
                }
            }
            return b_res;
        }

        /// <summary>
        /// Same path as the category list, but reads data.itemData and deserializes it as a single
        /// RechargeMobileEcardItem rather than a list.
        /// </summary>
        protected bool Paser_GetMobileEcardInfo( JObject jsonObj, Dictionary<string, object> dict )
        {
            bool b_res = false;
            if ( null != jsonObj && null != dict )
            {
                JToken data = jsonObj.SelectToken( SynConst.JO_DATA );
                if ( null != data )
                {
                    JToken itemData = data.SelectToken( "itemData" );
                    if ( null != itemData )
                    {
                        string ListStr = Tools.ToString( itemData );
                        RechargeMobileEcardItem RechargeCategoryDeserialize = JsonConvert.DeserializeObject<RechargeMobileEcardItem>( ListStr );
                        RechargeMobileEcardItem Orders = RechargeCategoryDeserialize;
			            
                        dict[SynConst.K_RESULTDATA] = Orders;
                        b_res = true;
                    }
                }
            }
            return b_res;
        }

        /// <summary>
        /// Deserializes the whole data node, with no sub-key, as one RechargeOrderItem. Any
        /// non-null data node therefore yields true.
        /// </summary>
        protected bool Paser_OrderInfo( JObject jsonObj, Dictionary<string, object> dict )
        {
            bool b_res = false;
            if ( null != jsonObj && null != dict )
            {
                JToken data = jsonObj.SelectToken( SynConst.JO_DATA );

                if ( null != data )
                {
                    string ListStr = Tools.ToString( data );
                    RechargeOrderItem RechargeCategoryDeserialize = JsonConvert.DeserializeObject<RechargeOrderItem>( ListStr );
                    RechargeOrderItem Orders = RechargeCategoryDeserialize;

                    dict[SynConst.K_RESULTDATA] = Orders;
                    b_res = true;
                }
            }
            return b_res;
        }

        /// <summary>
        /// Scans the "ret" array in order and stops at the first entry containing the SUCCESS code,
        /// returning true. Every earlier failing entry overwrites the error code and "errorinfo",
        /// so when several entries fail, the last one examined wins. A null root or a "ret" that is
        /// missing or not an array returns false without touching res.
        /// </summary>
        protected override bool ParseJsonRet( Dictionary<string, object> res, JObject jsonObj, List<string> emptyDataCodeList = null )
        {
            if ( null == jsonObj )
            {
                return false;
            }

            JArray mtopRetCode = jsonObj.SelectToken( "ret" ) as JArray;
            if ( null == mtopRetCode )
            {
                return false;
            }

            bool ret = false;
            for ( int i = 0; i < mtopRetCode.Count; i++ )
            {
                try
                {
                    string code = mtopRetCode[i].ToString();
                    // This is a substring test, not equality: the SUCCESS code anywhere in the
                    // entry counts as success.
                    if ( code.IndexOf( NorvaliaApiRetCode.SUCCESS ) >= 0 )
                    {
                        ret = true;
                        break;
                    }
                    else if ( Tools.isNeedLogin( code ) )
                    {
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_NEED_AUTHORISE;
                        // Keeps the text after the first "::". For example, "ABC::bad input" has
                        // "::" at index 3, so Substring(5) gives "bad input".
                        res["errorinfo"] = code.Substring( code.IndexOf( "::" ) + 2 );
                    }
                    else if ( null != emptyDataCodeList && Tools.ListStrPartialContains( code, emptyDataCodeList ) && code.IndexOf( "::" ) >= 0 )
                    {
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_NO_MORE_DATA;
                        res["errorinfo"] = code.Substring( code.IndexOf( "::" ) + 2 );
                    }
                    else if ( code.IndexOf( NorvaliaApiRetCode.ACCOUNT_PARSE_ERR ) >= 0 && code.IndexOf( "::" ) >= 0 )
                    {
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_PARSE_ERROR;
                        res["errorinfo"] = code.Substring( code.IndexOf( "::" ) + 2 );
                    }
                    else if ( code.IndexOf( NorvaliaApiRetCode.SUCCESS ) <= 0 && code.IndexOf( "::" ) >= 0 )
                    {
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_SERVER_DATA_ERROR;
                        res["errorinfo"] = code.Substring( code.IndexOf( "::" ) + 2 );
                    }
                    else
                    {
                        // An entry without "::" carries no message text, so only the error code is
                        // set and any earlier "errorinfo" stays.
                        res[SynConst.JO_ERR_CODE] = TbResultCode.RESULT_SERVER_DATA_ERROR;
                        ret = false;
                    }
                }
                catch ( Exception e )
                {
                    // An exception on one entry is logged, and the loop carries on with the next
                    // entry.
                    LogMgr.fatal( "RechargeConnHelper.cs: ParseJsonRet() Message  : " + e.Message );
                    LogMgr.fatal( "RechargeConnHelper.cs: ParseJsonRet() Exception: " + e.StackTrace );
                }
            }
            return ret;
        }

        #endregion
    }
}
