namespace com.norvalia.communication
{
    /// <summary>
    /// Request kinds of the transport layer. GET_TIME_STAMP is the base time stamp request.
    /// </summary>
    public enum ApiRequestType
    {
        GET_TIME_STAMP = BaseRequestType.GET_TIMESTAMP_REQ,
        REQ_REFRESH = 3,
        REQ_MORE = 99
    }
}
