/*
 * Callback invoked when a statistics count request finishes, carrying its request type and result.
 */
namespace com.norvalia.common
{
    public interface StatisticsCountObserver
    {

        /// <summary>
        /// 通知统计完成
        /// </summary>
        void onStatisticsCountDone(int reqType, TbResultCode result,
                  string description, object context);
    }
}
