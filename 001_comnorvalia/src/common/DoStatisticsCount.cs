/*
 * Starts one statistics count and turns its completion into a HandleTBEvent event. doCount
 * registers this object with the StatisticsCount singleton and starts the count with the
 * StatisticCountUrl factory. onStatisticsCountDone raises the event only for STATISTICS_COUNT
 * replies, then unregisters and logs the outcome.
 */
using System;
using com.norvalia.communication;
using com.norvalia.belrivia;
namespace com.norvalia.common
{
    //具体业务类
    public class DoStatisticsCount : StatisticsCountObserver
    {
        /// <summary>
        /// 具体业务类
        /// </summary>
        /// <param name="type"></param>
        public void doCount(int type)
        {
            StatisticsCount.getInstance().registerObserver(this);

            StatisticsCount statisticsCount = StatisticsCount.getInstance();

            IStatisticCountUrl factory = StatisticCountUrl.getInstance();

            statisticsCount.startCount(type, factory);
        }
        public void onStatisticsCountDone(int reqType, TbResultCode result, string description, object context)
        {
            TBEventArgs e = new TBEventArgs(TBEventType.STATISTICS_COUNT);
            if (reqType == TBEventType.STATISTICS_COUNT)
            {
                if (result != TbResultCode.RESULT_OK)
                {
                    // On success m_Result is not set, so the event carries the default that
                    // TBEventArgs gives it.
                    e.m_Result = result;
                }
                e.m_Description = description;
                e.m_Context = context;
                OnHandleTBEvent(e);
            }
            // The observer is removed after any callback, whatever its reqType, so each count
            // needs a fresh doCount call.
            StatisticsCount.getInstance().removeObserver(this);
            if (result == TbResultCode.RESULT_OK)
                LogMgr.log((int)ErrorLevelEnum.Notify,"成功！");
            else
                LogMgr.log((int)ErrorLevelEnum.Notify,"失败！"); 
            
        }

        public event EventHandler<TBEventArgs> HandleTBEvent;
        protected virtual void OnHandleTBEvent(TBEventArgs e)
        {
            if (HandleTBEvent != null)
                HandleTBEvent(this, e);
        }
    }
}
