/*
 * Sends user feedback under reqType RT_FeedBack and parses the reply into errCode and errorinfo,
 * with a fixed success message, or a failure message when none is present.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using com.norvalia.common;


namespace com.norvalia.communication
{

public class UserFeedBackConnHelp : ConnectorHelper
{

  public UserFeedBackConnHelp() : base(null)
  {
      ReqType = BusinessDef.RT_FeedBack;
      requestHostUrl = "http://api.mall.example/rest/api2.do?";
      SetParam("api", "com.norvalia.client.user.feedback");
      Builder = new JsonReqBuilder(SignElementType.None);
  }


  public override Dictionary<string, object> SyncPaser(object jsonObj, int reqType)
  {
      Dictionary<string, object> result = new Dictionary<string, object>();

      try
      {
          JObject root = (JObject)jsonObj;
          result["errCode"] = 0;

          bool success = ParseJsonRet(result, root, null);
          if (success)
          {
              result["errorinfo"] = "发送反馈成功！";
          }
          else
          {
              if (Tools.IsNullOrEmpty(result["errCode"].ToString()))
              {
                  result["errCode"] = TbResultCode.PARSE_ERROR;
              }
              if (Tools.IsNullOrEmpty((string)result["errorinfo"]))
              {
                  result["errorinfo"] = "发送反馈失败！";
              }
          }
      }
      catch (Exception)
      {
      }

      // Any exception is dropped and the dictionary returns as filled so far; if the cast of
      // jsonObj fails it is empty, without errCode.
      return result;
  }

}

}
