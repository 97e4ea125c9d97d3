/*
 * Fetches the number of orders in the wait-to-confirm status and reports it through the call
 * event. The constructor subscribes to a TradesCountImp, and FetchData starts the request. The
 * handler moves to the UI dispatcher, keeps only successful GET_TRADESCOUNT_REQ results that
 * contain that status, and raises call with the count as text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// OrderManageWaitToConfirmCountListModel
    /// </summary>
    public class OrderManageWaitToConfirmCountListModel
    {
        /// <summary>
        /// TradesCountImp
        /// </summary>
        private TradesCountImp tradesCountImp;

        /// <summary>
        /// Raised with the count of orders waiting for confirmation
        /// </summary>
        public event EventHandler<TBEventArgs> call;

        /// <summary>
        /// Default construction
        /// </summary>
        public OrderManageWaitToConfirmCountListModel()
        {
            this.tradesCountImp = new TradesCountImp();
            // The handler is subscribed once per instance, so every FetchData response reaches the
            // single handler below.
            this.tradesCountImp.HandleTBEvent +=new EventHandler<TBEventArgs>(tradesCountImp_HandleTBEvent);
        }

        /// <summary>
        /// start
        /// </summary>
        public void FetchData()
        {
            tradesCountImp.fetchData(com.norvalia.belrivia.TradesRecordDo.TradeStatus.waitconfirmOrder, null);
        }

        /// <summary>
        /// HandleTBEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tradesCountImp_HandleTBEvent(object sender, TBEventArgs e)
        {
            // The result is handled on the UI thread, so subscribers to call can update bound
            // controls directly.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                switch (e.m_EventId)
                {
                    case com.norvalia.communication.BusinessRequestType.GET_TRADESCOUNT_REQ:
                        {
                            var requestResult = e.m_Result;

                            // Failed results and other event ids are dropped without raising call.
                            if (requestResult == com.norvalia.common.TbResultCode.TBR_SUCCESS)
                            {
                                var tradeCountMap = tradesCountImp.getTradeDoMap();

                                if (tradeCountMap.ContainsKey(com.norvalia.belrivia.TradesRecordDo.TradeStatus.waitconfirmOrder))
                                {
                                    // The count is passed as a string in m_Description; for a
                                    // count of 3, subscribers receive "3".
                                    String countDesc = tradeCountMap[com.norvalia.belrivia.TradesRecordDo.TradeStatus.waitconfirmOrder].tradeCount.ToString();

                                    // A new args object carries the count while copying the
                                    // context, data and result from the original.
                                    var t = new TBEventArgs(e.m_EventId)
                                    {
                                        m_Description = countDesc,
                                        m_Context = e.m_Context,
                                        m_Data = e.m_Data,
                                        m_Result = e.m_Result	
                                    };
                                    this.call(sender, t);
                                }
                            }
                            break;
                        }
                }
            });
        }
    }
}
