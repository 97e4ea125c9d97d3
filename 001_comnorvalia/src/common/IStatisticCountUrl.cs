namespace com.norvalia.common
{
    /// <summary>
    /// 统计URL接口
    /// </summary>
    public interface IStatisticCountUrl
    {
        /// <summary>
        /// 统计计数增量
        /// </summary>
        string getUrl(int type);
    }
}
