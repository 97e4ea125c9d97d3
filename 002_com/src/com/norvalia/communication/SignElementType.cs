namespace com.norvalia.communication
{
    /// <summary>
    /// 要鉴权的字段枚举
    /// </summary>
    public enum SignElementType
    {
        NONE = 0,// 不包括
        SID = 1,//鉴定sid字段
        ECODE = 2,//鉴定ecode字段
        /// <summary>
        /// ALL equals SID | ECODE (1 | 2 = 3), although the enum is not marked as flags.
        /// </summary>
        ALL = 3,//鉴定所有字段
    }
}
