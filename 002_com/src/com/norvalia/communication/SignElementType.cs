/*
 * Flags that choose which fields take part in signing. The base values from 1 up are distinct
 * powers of two, so they combine with bitwise OR, and HasFlag tests one bit. ALL covers only SID
 * and ECODE, not the higher flags. The alias names at the end reuse those values.
 */
namespace com.norvalia.communication
{
    /// <summary>
    /// 要鉴权的字段枚举
    /// </summary>
    [System.Flags]
    public enum SignElementType
    {
        NONE = 0,// 不包括
        SID = 1,//鉴定sid字段
        ECODE = 2,//鉴定ecode字段
        /// <summary>
        /// ALL equals SID | ECODE (1 | 2 = 3).
        /// </summary>
        ALL = 3,//鉴定所有字段
        /// <summary>
        /// From here each flag is its own bit. For example, SID | TIMESTAMP = 17, and testing 17
        /// for ECODE finds that bit unset.
        /// </summary>
        NoSignature = 4,//不带session
        API_METHOD = 8,
        TIMESTAMP = 16,
        MTOP_API_NAME = 32,
        MTOP_DATA = 64,
        SECRET = 128,
        APP_ID = 256,
        CHECK_TOKEN = 512,
        EXCLUDEVALUE_TYPE = 1024,
        POST_TYPE = 2048,
        SE_ReqBody = 4096,
        SIGNELE_TTID = 8192,
        VERSION = 16384,
        key = 32768,

        // 同义名
        None = NONE,
        Default = NONE,
        PUBLIC = NONE,
        SIGNELE_NONE = NONE,
        SIGNELEMENT_TYPE_NULL = NONE,
        APP_SECRET_TYPE_NULL = NONE,
        /// <summary>
        /// NO_AUTO_SIGN equals NoSignature (4), not NONE (0), so the two are different requests.
        /// </summary>
        NO_AUTO_SIGN = NoSignature,
        APP_SECRET_TYPE_SID = SID,
        HAS_AUTO_SIGN_WHITM_SID = SID,
        TTID_APPKEY_USERID_TOP = SID,
        SIGN_ECODE = ECODE,
        SID_ECODE = ALL,
        APP_SECRET_TYPE_BOTH = ALL,
        SIGNELEMENT_TYPE_ALL = ALL,
        Method = API_METHOD,
        post = POST_TYPE,
    }
}
