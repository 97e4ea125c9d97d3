/*
 * Fetches a waterfall list from a URL the caller sets with SetRequestUrl; GetRequestFullUrl
 * returns that URL as given. SyncPaser flattens the reply into a resultData list of WaterFallItem.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;


namespace com.norvalia.communication
{

public class WaterFallConnHelper : ConnectorHelper
{

  public WaterFallConnHelper() : base(null)
  {
      ReqType = 212;
      Builder = new JsonReqBuilder(SignElementType.None);
  }


  public void SetRequestUrl(string h5Url)
  {
      requestHostUrl = h5Url;
  }


  public override string GetRequestFullUrl()
  {
      return requestHostUrl;
  }


  public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
  {
      Dictionary<string, object> result = new Dictionary<string, object>();
      List<object> items = new List<object>();

      if (reqType == 212)
      {
          try
          {
              string json = jsonObj as string;
              // jsonObj must be a string; its first 7 characters are cut by length without
              // checking that they read "json = ".
              int prefixLength = "json = ".Length;
              int bodyLength = json.Length - prefixLength;
              json = json.Substring(prefixLength, bodyLength);
              JObject root = JObject.Parse(json);
              result["errCode"] = 0;

              JArray columns = root.SelectToken("imgs") as JArray;
              // An empty imgs array sets Status to NO_DATA but leaves errCode 0; a missing imgs
              // leads to an exception and errCode 502.
              if (columns.Count == 0)
              {
                  result["Status"] = TbResultCode.NO_DATA;
              }

              // Columns are read last to first and items within a column in order: imgs
              // [[a,b],[c]] yields c, a, b.
              for (int i = columns.Count - 1; i >= 0; i--)
              {
                  JArray column = columns[i] as JArray;
                  for (int j = 0; j < column.Count; j++)
                  {
                      JToken token = column[j];
                      string itemJson = Tools.ToString(token);
                      WaterFallItem item = JsonConvert.DeserializeObject<WaterFallItem>(itemJson);
                      items.Add(item);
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

      result["resultData"] = items;
      return result;
  }

}

}
