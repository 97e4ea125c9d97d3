/*
 * Builds and parses the item rate list request: the constructor fixes reqType 224, the host, the
 * api and version params and an unsigned JSON builder. SetBusinessParam copies an
 * AuctionCommentParam into mtop params, SetPageSizeAndNo turns an offset into a page number, and
 * SyncPaser turns the JSON reply into a dictionary with errCode, errorinfo, pageInfo and
 * resultData.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;


namespace com.norvalia.communication
{

public class AuctionCommentConnHelper : ConnectorHelper
{
  private static string PROTOCOL_PARAM_RATETYPE = "rateType";
  private static string PROTOCOL_PARAM_HASRATECONTENT = "hasRateContent";
  private static string PROTOCOL_PARAM_ORDERTYPE = "orderType";
  private static string PROTOCOL_PARAM_ITEMNUMID = "auctionNumId";
  private static string PROTOCOL_PARAM_STARTINDEX = "pageNo";
  private static string PROTOCOL_PARAM_PAGESIZE = "pageSize";


  public AuctionCommentConnHelper() : base(null)
  {
      ReqType = 224;
      requestHostUrl = "http://api.mall.example/rest/api3.do?";
      SetParam("api", "mtop.wdetail.getItemRates");
      SetParam("v", "1.0");
      Builder = new JsonReqBuilder(SignElementType.None);
  }


  public override void SetBusinessParam(object param, ApiRequest apiReq)
  {
      // A null or differently typed param returns at once and leaves apiReq's earlier params as
      // they were.
      AuctionCommentParam commentParam = param as AuctionCommentParam;
      if (commentParam == null)
      {
          return;
      }

      apiReq.setMtopApiParams(PROTOCOL_PARAM_ITEMNUMID, commentParam.itemNumId);

      // Each optional param is removed before it may be set again, so a reused apiReq does not
      // keep a filter from an earlier query when this one has None or 0.
      apiReq.removeMtopParam(PROTOCOL_PARAM_RATETYPE);
      if (commentParam.RateType != AddCommentParam.CommentResult.None)
      {
          apiReq.setMtopApiParams(PROTOCOL_PARAM_RATETYPE, (int)commentParam.RateType);
      }

      apiReq.removeMtopParam(PROTOCOL_PARAM_HASRATECONTENT);
      if (commentParam.HasRateContent != AuctionCommentParam.HasRateContentType.None)
      {
          apiReq.setMtopApiParams(PROTOCOL_PARAM_HASRATECONTENT, (int)commentParam.HasRateContent);
      }

      apiReq.removeMtopParam(PROTOCOL_PARAM_ORDERTYPE);
      // OrderType goes out as its ToString() text, while the other two go out as int.
      if ((int)commentParam.OrderType != 0)
      {
          apiReq.setMtopApiParams(PROTOCOL_PARAM_ORDERTYPE, commentParam.OrderType.ToString());
      }
  }


  public override void SetPageSizeAndNo(int start, int len, ApiRequest apiReq)
  {
      // Converts a zero-based item offset into a one-based page: start 40, len 20 gives page 3,
      // and start 45 also gives 3 by integer division; len 0 throws.
      apiReq.setMtopApiParams(PROTOCOL_PARAM_STARTINDEX, start / len + 1);
      apiReq.setMtopApiParams(PROTOCOL_PARAM_PAGESIZE, len);
  }


  public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
  {
      Dictionary<string, object> result = new Dictionary<string, object>();
      List<object> comments = new List<object>();

      if (reqType == 224)
      {
          try
          {
              JObject root = (JObject)jsonObj;
              result["errCode"] = 0;

              // NO_RATES is passed in the list of codes ParseJsonRet accepts.
              List<string> acceptedCodes = new List<string>();
              acceptedCodes.Add("NO_RATES");
              bool success = ParseJsonRet(result, root, acceptedCodes);

              JToken data = root.SelectToken("data");
              if (data != null && success)
              {
                  result["errCode"] = 0;
                  string total = Tools.ToString(data.SelectToken("total"));
                  string totalPage = Tools.ToString(data.SelectToken("totalPage"));
                  // curPage stays empty, so the current page is always 0; a missing totalPage
                  // becomes 1 and a missing total 0.
                  string curPage = string.Empty;
                  result["pageInfo"] = new PageInfo(int.Parse(Tools.IsNullOrEmpty(totalPage) ? "1" : totalPage),
                                                    int.Parse(Tools.IsNullOrEmpty(total) ? "0" : total),
                                                    int.Parse(Tools.IsNullOrEmpty(curPage) ? "0" : curPage));

                  string rateList = Tools.ToString(data.SelectToken("rateList"));
                  List<AuctionCommentItem> rates = JsonConvert.DeserializeObject<List<AuctionCommentItem>>(rateList);
                  foreach (AuctionCommentItem rate in rates)
                  {
                      comments.Add(rate);
                  }
              }
              else
              {
                  if (Tools.IsNullOrEmpty(result["errCode"].ToString()))
                  {
                      result["errCode"] = TbResultCode.PARSE_ERROR;
                  }
                  if (Tools.IsNullOrEmpty((string)result["errorinfo"]))
                  {
                      result["errorinfo"] = "获取商品评价失败";
                  }
              }
          }
          catch (Exception ex)
          {
              LogMgr.log(1, ex.StackTrace);
              result["errCode"] = 502;
          }
      }
      else
      {
          result["errCode"] = 502;
      }

      // resultData is set on every path, as an empty list on error or with whatever rates were
      // added before an exception.
      result["resultData"] = comments;
      return result;
  }

}

}
