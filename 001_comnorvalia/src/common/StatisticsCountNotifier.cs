/*
 * Registry for statistics count observers that also broadcasts a finished count request and its
 * result.
 */
namespace com.norvalia.common
{
    public interface StatisticsCountNotifier
    {
        void registerObserver(StatisticsCountObserver obs);
        void removeObserver(StatisticsCountObserver obs);

        void notifyStatisticsCountDone(int reqType, TbResultCode result, string description, object context);
    }
}
