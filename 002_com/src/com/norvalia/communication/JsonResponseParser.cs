using System;
using com.norvalia.common;
using Newtonsoft.Json.Linq;

namespace com.norvalia.communication
{
    /// <summary>
    /// Turns a reply's text into its ResponseObj: a JSON object is parsed into a JObject, any other
    /// text (the waterfall's "json = {...}", a remote page) is handed on as the string itself.
    /// </summary>
    public class JsonResponseParser : ResponseParser
    {
        private readonly int m_ReqType;
        private string m_Text;
        private TbResultCode m_ErrCode;
        private ResponseObj m_ResObj;

        public JsonResponseParser(int reqType)
        {
            m_ReqType = reqType;
        }

        public TbResultCode parse(String strData, TbResultCode errCode)
        {
            m_Text = strData;
            m_ErrCode = errCode;
            return errCode;
        }

        public TbResultCode finish(Boolean isNeedEscape)
        {
            if (m_ErrCode != TbResultCode.NET_OK)
            {
                return m_ErrCode;
            }
            m_ResObj = new ResponseObj();
            string text = m_Text == null ? "" : m_Text.Trim();
            if (!text.StartsWith("{"))
            {
                m_ResObj.data = m_Text;
                return TbResultCode.NET_OK;
            }
            try
            {
                m_ResObj.data = JObject.Parse(text);
            }
            catch (Exception e)
            {
                LogMgr.log(LogMgr.DEBUG_LEVEL_ERROR, "reqType " + m_ReqType + " bad json: " + e.Message);
                return TbResultCode.TBR_BAD_RESPONSE_DATA;
            }
            return TbResultCode.NET_OK;
        }

        public ResponseObj getResponseObj()
        {
            return m_ResObj;
        }
    }
}
