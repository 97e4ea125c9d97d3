/*
 * Searches shops page by page through an unsigned MTOP API. SetBusinessParam copies keyword, sort,
 * location and type from a SearchShopParam into the request. SetPageSizeAndNo converts an item
 * offset into a 1-based page number. SyncPaser turns the reply's data list into ShopDo objects.
 * The optional location and type parameters are removed before each setup and re-added only when
 * non-empty, so a value from an earlier search on the same request is not carried over. The
 * result-data key always holds a list, which is empty on failure or an unexpected request type.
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
    /// 搜索店铺通信助手
    /// </summary>
    public class SearchShopConnHelper : ConnectorHelper
    {
        /// <summary>
        /// These are the parameter names written into the MTOP request; renaming them changes what
        /// the server receives.
        /// </summary>
        private static String PROTOCOL_PARAM_KEYWORD = "q";
        private static String PROTOCOL_PARAM_PAGENO = "currentPage";
        private static String PROTOCOL_PARAM_PAGESIZE = "pageSize";
        private static String PROTOCOL_PARAM_SORT = "sort";
        private static String PROTOCOL_PARAM_LOC = "loc";
        private static String PROTOCOL_PARAM_TYPE = "type";

        public SearchShopConnHelper()
            : base( null )
        {
            base.ReqType = CommandID.DO_SEARCH_SHOP;
            base.requestHostUrl = LocalUrlConfig.BaseUrl + "?";

            SetParam( API_CONST.API,API_CONST.API_SEARCH_SHOP);
            //请求是MTOP 的情况下，把所有的请求都放在ProtocolParam，然后自动转化MTOP的参数格式
            base.Builder = new JsonReqBuilder( SignElementType.NO_AUTO_SIGN );
        }

        public override void SetBusinessParam( object param, ApiRequest apiReq )
        {
            // param must be a SearchShopParam whose m_Location and m_Type are non-null, because
            // both are trimmed or upper-cased before the emptiness checks.
            SearchShopParam shopParam = (SearchShopParam)param;

            apiReq.setMtopApiParams( PROTOCOL_PARAM_KEYWORD, shopParam.m_KeyValue );
            apiReq.setMtopApiParams( PROTOCOL_PARAM_SORT, SearchShopCriteria.getString( shopParam.m_SortType ) );
            apiReq.removeMtopParam( PROTOCOL_PARAM_LOC );
            // Comparing with "".ToUpper() is an emptiness test. Location is trimmed first, so
            // whitespace-only counts as empty. Type is not trimmed, so a type of spaces is still
            // sent.
            if ( !shopParam.m_Location.Trim().ToUpper().Equals( "".ToUpper() ) )
            {
                apiReq.setMtopApiParams( PROTOCOL_PARAM_LOC, shopParam.m_Location );
            }
            apiReq.removeMtopParam( PROTOCOL_PARAM_TYPE );
            if ( !shopParam.m_Type.ToUpper().Equals( "".ToUpper() ) )
            {
                apiReq.setMtopApiParams( PROTOCOL_PARAM_TYPE, shopParam.m_Type );
            }
        }

        public override void SetPageSizeAndNo( int start, int len, ApiRequest apiReq )
        {
            // start is a zero-based item offset. For start 40 and len 20, the page is 40/20+1 = 3,
            // and integer division gives page 3 for start 45 as well. A len of 0 throws
            // DivideByZeroException.
            apiReq.setMtopApiParams( PROTOCOL_PARAM_PAGENO, start / len + 1 );
            apiReq.setMtopApiParams( PROTOCOL_PARAM_PAGESIZE, len );
        }

        public override Dictionary<string, object> SyncPaser( object jsonObj, int reqType )
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            List<object> list = new List<object>();

            switch ( reqType )
            {
                case CommandID.DO_SEARCH_SHOP:
                    {
                        try
                        {
                            JObject jsonRootObj = (JObject)jsonObj;

                            bool bparse = base.ParseJsonRet( res, jsonRootObj );

                            JToken data = jsonRootObj.SelectToken( SynConst.JO_DATA );

                            if ( null != data )
                            {
                                // A missing data node, or one with a failed ret check, leaves the
                                // list empty and the error code as ParseJsonRet left it.
                                if ( bparse )
                                {
                                    res[SynConst.JO_ERR_CODE] = 0;

                                    string num = Tools.ToString( data.SelectToken( SynConst.JO_NUM ) );
                                    string currentNum = string.Empty;
                                    string nextPage = string.Empty;
                                    // currentNum and nextPage are always empty here, so the page
                                    // info is (0, num, 0). For example, num "57" gives (0, 57, 0).
                                    res[SynConst.JO_PAGE_INFO] = new PageInfo( int.Parse( Tools.IsNullOrEmpty( currentNum ) ? "0" : currentNum ),
                                                                                int.Parse( Tools.IsNullOrEmpty( num ) ? "0" : num ), int.Parse( Tools.IsNullOrEmpty( nextPage ) ? "0" : nextPage ) );

                                    // A missing or non-array list node leaves jarrayList null, so
                                    // Count throws and the whole reply becomes RESULT_PARSE_ERROR.
                                    // An empty array only marks RESULT_NO_MORE_DATA under the
                                    // status key; the error code stays 0.
                                    JArray jarrayList = data.SelectToken( SynConst.JO_DATA_LIST ) as JArray;
                                    if ( jarrayList.Count == 0 )
                                    {
                                        res[SynConst.JO_STATUS] = TbResultCode.RESULT_NO_MORE_DATA;
                                    }
                                    // The list node is turned back into a string and deserialized
                                    // as ShopDo objects, which are then added one by one to the
                                    // List<object> result.
                                    string shopListStr = Tools.ToString( data.SelectToken( SynConst.JO_DATA_LIST ) );
                                    List<ShopDo> shopDoList = JsonConvert.DeserializeObject<List<ShopDo>>( shopListStr );
                                    foreach ( Object shopDo in shopDoList )
                                    {
                                        list.Add( shopDo );
                                    }
                                }
                            }
                            
                        }
                        catch ( Exception e )
                        {
                            LogMgr.log( LogMgr.ERR, e.StackTrace );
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
            res[SynConst.K_RESULTDATA] = list;
            return res;
        }
    }
}
