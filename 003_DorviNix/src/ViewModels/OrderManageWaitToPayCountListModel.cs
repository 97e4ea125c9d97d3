/*
 * Fetches the number of trades waiting for payment and reports it through the call event. The
 * constructor subscribes to the count implementation's event, and FetchData requests the
 * WAIT_BUYER_PAY status. The handler moves to the UI dispatcher, reads the result map, and raises
 * call with the count as m_Description text.
 */
using System;
using System.Collections.Generic;
using com.norvalia.belrivia;
using com.norvalia.common;
using System.Windows;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 显示首页待付款交易数视图模型绑定类
    /// </summary>
    public class OrderManageWaitToPayCountListModel
    {
        private com.norvalia.belrivia.TradesCountImp tradesCountImp;

        public OrderManageWaitToPayCountListModel()
        {
            tradesCountImp = new com.norvalia.belrivia.TradesCountImp();
            tradesCountImp.HandleTBEvent += tradesCountImp_HandleTBEvent;
        }

        public void FetchData()
        {
            tradesCountImp.fetchData(TradesRecordDo.TradeStatus.WAIT_BUYER_PAY, null);
        }

        /// <summary>
        /// Raised on the UI thread with a new TBEventArgs that copies the response's id, context,
        /// data and result; a subscriber must be attached before a successful response arrives.
        /// </summary>
        public event EventHandler<TBEventArgs> call;

        private void tradesCountImp_HandleTBEvent(object sender, TBEventArgs e) {
            Deployment.Current.Dispatcher.BeginInvoke(delegate() {
                switch (e.m_EventId)
                {
                    case com.norvalia.communication.BusinessRequestType.GET_TRADESCOUNT_REQ:
                        if (e.m_Result == TbResultCode.RESULT_SUCCESS) {//获取数据成功
                            Dictionary<TradesRecordDo.TradeStatus, TradesRecordDo> dic = tradesCountImp.getTradeDoMap();
                            // A failed request, or a map without this status, raises nothing.
                            if (dic.ContainsKey(TradesRecordDo.TradeStatus.WAIT_BUYER_PAY)) {
                                string waitToPayCount = dic[TradesRecordDo.TradeStatus.WAIT_BUYER_PAY].tradeCount.ToString();
                                TBEventArgs tbe = new TBEventArgs(e.m_EventId) { m_Description = waitToPayCount, m_Context = e.m_Context, m_Data = e.m_Data, m_Result = e.m_Result };
                                call(sender, tbe);
                            }
                        }
                        break;
                }
            });
        }

    }
}
