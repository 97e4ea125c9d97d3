/*
 * Fetches the number of finished trades and reports it through the call event. FetchData asks a
 * TradesCountImp for the FINISHED count. Its HandleTBEvent callback is moved onto the UI thread. A
 * successful result for event 217 that has a FINISHED entry in the trade map is passed on: the
 * count goes into the description of a new TBEventArgs, which copies the original context, data
 * and result.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using com.norvalia.belrivia;
using com.norvalia.communication;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 等待评价交易列表Model
    /// </summary>
    public class OrderManageFinishedCountListModel
    {
        /// <summary>
        /// 获取交易数量事件ID
        /// </summary>
        private const int TradeCountEventId = 217;

        /// <summary>
        /// 获取已完成交易数量回调
        /// </summary>
        public event EventHandler<TBEventArgs> call;

        TradesCountImp tradesCountImp;
        /// <summary>
        /// 初始化Model
        /// </summary>
        public OrderManageFinishedCountListModel()
        {
            tradesCountImp = new TradesCountImp();
            // The handler is attached once, in the constructor, so every FetchData result arrives
            // through this same callback.
            tradesCountImp.HandleTBEvent += tradesCountImp_HandleTBEvent;
        }

        /// <summary>
        /// 获取已完成数量
        /// </summary>
        public void FetchData()
        {
            tradesCountImp.fetchData(TradesRecordDo.TradeStatus.FINISHED, null);
        }
        /// <summary>
        /// 事件回调
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">事件参数</param>
        void tradesCountImp_HandleTBEvent(object sender, TBEventArgs e)
        {
            // Work is moved to the dispatcher so that subscribers to call run on the UI thread.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                switch (e.m_EventId)
                {
                    // Other event ids, failed results and a map without a FINISHED entry raise
                    // nothing, so callers hear back only on success.
                    case TradeCountEventId:
                        if (e.m_Result == TbResultCode.RESULT_SUCCESS)
                        {
                            Dictionary<TradesRecordDo.TradeStatus, TradesRecordDo> tradeMap = tradesCountImp.getTradeDoMap();
                            //非空验证
                            if (tradeMap.ContainsKey(TradesRecordDo.TradeStatus.FINISHED))
                            {
                                // The count is sent as a string; for example, 3 finished trades
                                // become "3" in m_Description.
                                string orderCount = tradeMap[TradesRecordDo.TradeStatus.FINISHED].tradeCount.ToString();
                                TBEventArgs result = new TBEventArgs(e.m_EventId)
                                {
                                    m_Description = orderCount,
                                    m_Context = e.m_Context,
                                    m_Data = e.m_Data,
                                    m_Result = e.m_Result
                                };
                                call(sender, result);
                            }
                        }
                        break;
                }
            });

        }
      
    }
}
