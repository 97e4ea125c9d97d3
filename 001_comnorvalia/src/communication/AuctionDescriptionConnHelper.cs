/*
 * Requests an item's description from a fixed non-MTOP address without signing, then parses the
 * reply. Page numbers come from the top-level "totalpage" and "currentpage" fields, and the whole
 * reply is deserialized into an AuctionDescriptionItem. The page info is attached both to that
 * item and to the result dictionary. The result-data key is always set: it holds a fresh empty
 * item when parsing throws or the request type is unexpected.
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
    /// 宝贝详情信息的通信助手
    /// </summary>
    public class AuctionDescriptionConnHelper : ConnectorHelper
    {
        public AuctionDescriptionConnHelper() : base( null )
        {
            base.ReqType = CommandID.DO_GET_AUCTION_DESCRIPTION;
            base.requestHostUrl = "http://auction1.wap.shop.example/auction/wap_item_detail_attribute.htm?jc=d";

            //请求的是非MTOP 
            base.Builder = new JsonReqBuilder( SignElementType.NO_AUTO_SIGN );
        }

        public override Dictionary<string, object> SyncPaser( object jsonObj, int reqType )
        {
            Dictionary<string, object> res = new Dictionary<string, object>();
            AuctionDescriptionItem auctionDescription = new AuctionDescriptionItem();

            switch ( reqType )
            {
                case CommandID.DO_GET_AUCTION_DESCRIPTION:
                    {
                        try
                        {
                            JObject jsonRootObj = (JObject)jsonObj;

                            // Preset to 0, so only an exception in the steps below turns the
                            // result into a parse error.
                            res[SynConst.JO_ERR_CODE] = 0;

                            string totalpage = Tools.ToString( jsonRootObj.SelectToken( "totalpage" ) );
                            string currpage = Tools.ToString( jsonRootObj.SelectToken( "currentpage" ) );
                            // Built from total page, -1 and current page, in that order, with a
                            // missing value read as 0. For example, totalpage "3" and no
                            // currentpage give (3, -1, 0). A non-numeric value makes int.Parse
                            // throw, and the reply is reported as RESULT_PARSE_ERROR.
                            PageInfo pageInfo = new PageInfo( int.Parse( Tools.IsNullOrEmpty( totalpage ) ? "0" : totalpage ),
                                                                -1, int.Parse( Tools.IsNullOrEmpty( currpage ) ? "0" : currpage ) );

                            string strDescriptionJson = Tools.ToString( jsonRootObj );

                            // 解析
                            AuctionDescriptionItem desc = JsonConvert.DeserializeObject<AuctionDescriptionItem>( strDescriptionJson );
                            auctionDescription = desc;
                            auctionDescription.DescriptionPageInfo = pageInfo;
                            res[SynConst.JO_PAGE_INFO] = pageInfo;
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
            // Set after the switch, so the error paths also return the empty item created at the
            // start.
            res[SynConst.K_RESULTDATA] = auctionDescription;
            return res;
        }
    }
}
