/*
 * Names the keys and status strings shared by the JSON parsers and the result dictionaries.
 * JsonKey_ constants are read from server JSON. ResultDict_ constants key the dictionaries that
 * helpers return.
 */
namespace com.norvalia.def
{
    public class ProtocolCode
    {
        public const string JsonKey_CHECKUSER_FAIL = "CHECKUSER_FAIL";
        public const string JsonKey_Data = "data";
        public const string JsonKey_ERR_SID_INVALID = "ERR_SID_INVALID";
        public const string JsonKey_ERRCODE_AUTH_REJECT = "ERRCODE_AUTH_REJECT";
        public const string JsonKey_ErrorCode = "ERR_CODE";
        public const string JsonKey_Fail = "FAIL";
        public const string JsonKey_Result = "result";
        public const string JsonKey_Ret = "ret";
        public const string JsonKey_Success = "SUCCESS";
        /// <summary>
        /// Matches the literal "errCode" that ImageApiConnHelper sets on failure.
        /// </summary>
        public const string ResultDict_ErrorCode = "errCode";
        public const string ResultDict_ErrorCodeInfo = "errorCodeInfo";
        public const string ResultDict_ErrorInfo = "errorinfo";
        public const string ResultDict_PageInfo = "pageInfo";
        public const string ResultDict_ResultData = "resultData";
        public const string ResultDict_Status = "Status";
    }
}
