namespace com.norvalia.communication
{
    /// <summary>
    /// 请求状态
    /// </summary>
    public enum RequestStatusType
    {
        /// <summary>
        /// Fetching is 0, so a default-initialized status reads as in progress.
        /// </summary>
        RequestFetching = 0,//请求中
        RequestFinished = 1,//请求完成
        Requesting = RequestFetching,
        Status_Init = RequestFinished,//未发请求
    }

}
