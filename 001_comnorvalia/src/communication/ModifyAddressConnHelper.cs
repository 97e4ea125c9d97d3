/*
 * Holds the fields of a delivery address in ModifyAddressParam and sends one of four address
 * operations. The request type passed to the constructor selects create, delete, edit or
 * set-default, and every request is signed by method. SyncPaser checks only whether the reply
 * succeeded. It fills the error code and message and never sets RESULT_DATA.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polenter.Serialization;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    #region 增加收货人信息

    /// <summary>
    /// A plain holder whose six string fields all start as "".
    /// </summary>
    public class ModifyAddressParam
    {
        public ModifyAddressParam()
        {
        }


        public string deliverId = "";
        public string fullName = "";
        public string mobile = "";
        public string post = "";
        public string divisionCode = "";
        public string addressDetail = "";
    }


    public class ModifyAddressConnHelper : ConnectorHelper
    {
        private const string PROTOCOL_API_CREATEADDRESS = "com.norvalia.mtop.deliver.createAddress";
        private const string PROTOCOL_API_DELETEADDRESS = "com.norvalia.mtop.deliver.deleteAddress";
        private const string PROTOCOL_API_EDITADDRESS = "com.norvalia.mtop.deliver.editAddress";
        private const string PROTOCOL_API_EDITADDRESSSTATUS = "com.norvalia.mtop.deliver.editAddressStatus";

        /// <summary>
        /// Maps each of the four address request types to its API name. Any other value leaves the
        /// API parameter unset.
        /// </summary>
        public ModifyAddressConnHelper(int reqType)
            : base(null)
        {
            ReqType = reqType;
            requestHostUrl = PROTOCOL_ITEM_HOST_ABSOLUTE;
            switch (ReqType)
            {
                case (int)RequestType.NEWPIE_SETTING_ADDDELIVERADDRESS:
                    SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_CREATEADDRESS);
                    break;
                case (int)RequestType.NEWPIE_SETTING_DELETEDELIVERADDRESS:
                    SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_DELETEADDRESS);
                    break;
                case (int)RequestType.NEWPIE_SETTING_EDITDELIVERADDRESS:
                    SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_EDITADDRESS);
                    break;
                case (int)RequestType.NEWPIE_SETTING_EDITDELIVERDEFAULT:
                    SetParam(PROTOCOL_PARAM_API, PROTOCOL_API_EDITADDRESSSTATUS);
                    break;
            }
            Builder = new JsonReqBuilder(SignElementType.Method);
        }

        public override Dictionary<string, object> SyncPaser(Object jsonObj, int reqType)
        {
            Dictionary<String, Object> result = new Dictionary<string, Object>();
            String operationType = "";

            // Switches on the ReqType fixed in the constructor and ignores the reqType argument.
            // The label therefore always matches how this helper was built.
            switch (ReqType)
            {
                case (int)RequestType.NEWPIE_SETTING_ADDDELIVERADDRESS:
                    operationType = "创建收货地址";
                    break;
                case (int)RequestType.NEWPIE_SETTING_DELETEDELIVERADDRESS:
                    operationType = "删除收货地址";
                    break;
                case (int)RequestType.NEWPIE_SETTING_EDITDELIVERADDRESS:
                    operationType = "编辑收货地址";
                    break;
                case (int)RequestType.NEWPIE_SETTING_EDITDELIVERDEFAULT:
                    operationType = "设置默认地址";
                    break;
                default:
                    // An unknown type returns at once with only a parser-error code.
                    result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    return result;
            }

            try
            {
                JObject jsonRootObject = (JObject)jsonObj;
                bool isSuccess = ParseJsonRet(result, jsonRootObject, null);
                JToken data = jsonRootObject.SelectToken(DATA_KEY);
                // Success needs only a data token and a true flag. The payload itself is never
                // read.
                if (data != null && isSuccess != false)
                {
                    result[ERROR_CODE_STRING] = 0;
                }
                else
                {
                    if (Tools.IsNullOrEmpty(result[ERROR_CODE_STRING].ToString()))
                    {
                        result[ERROR_CODE_STRING] = TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
                    }
                    if (Tools.IsNullOrEmpty((String)result[ERROR_INFO]))
                    {
                        // For example, a delete request yields "删除收货地址失败".
                        result[ERROR_INFO] = operationType + "失败";
                    }
                }
            }
            catch (Exception e)
            {
                // The log line is prefixed with the operation label, so failures of the four
                // operations can be told apart.
                LogMgr.log((int)LogType.COMM_LOG, operationType + ":" + e.ToString());
                result[ERROR_CODE_STRING] = (int)TbResultCode.RESULTCODE_JSON_PARSER_ERROR;
            }
            // The result holds only error fields, with no RESULT_DATA entry.
            return result;
        }
    }

    #endregion
}
