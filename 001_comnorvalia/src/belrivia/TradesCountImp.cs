/*
 * Requests trade counts per trade status and keeps the latest result for each status. fetchData
 * reuses or creates one ApiRequest per status and fills its query parameters. It wraps the
 * caller's context together with the status, so AsyncRequestCallback can tell which status an
 * answer belongs to. The callback unregisters from that status's request, stores the returned
 * TradesRecordDo on success, and forwards the caller's original context to the base class.
 * getTradeDoMap exposes the stored results.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;
using com.norvalia.datacache;
using com.norvalia.communication;
using Newtonsoft.Json;

namespace com.norvalia.belrivia
{
    public class TradesCountImp : BaseBusiness
    {

        /// <summary>
        /// One request object per status, reused across calls. An entry whose value is null is
        /// replaced with a new request.
        /// </summary>
        private Dictionary<TradesRecordDo.TradeStatus, ApiRequest> m_TradesReqMap = new Dictionary<TradesRecordDo.TradeStatus, ApiRequest>();

        /// <summary>
        /// Latest successful result per status. A failed answer leaves the previous entry in place.
        /// </summary>
        private Dictionary<TradesRecordDo.TradeStatus, TradesRecordDo> m_TradeRecordDoMap = new Dictionary<TradesRecordDo.TradeStatus, TradesRecordDo>();

        #region Constructor

        public TradesCountImp()
        {
        }

        #endregion

        #region Method

        public TbResultCode fetchData(TradesRecordDo.TradeStatus tradeStatus, object context = null)
        {

            ApiRequest req = null;

           if (m_TradesReqMap.ContainsKey(tradeStatus) && m_TradesReqMap[tradeStatus] != null)
            {
                req = m_TradesReqMap[tradeStatus];
            }
            else
            {
                req = new ApiRequest(new GetTradesCountConnHelper());
                m_TradesReqMap[tradeStatus] = req;
            }
            // The observer is registered on every call and removed in the callback once the answer
            // for that status arrives.
            req.registerObserver(this);
            //发送请求,设置参数
            req.setParam("fields", "status");
            // The type filter is the six trade type names joined with commas.
            req.setParam("type", 
                TradesRecordDo.TradeType.auto_delivery.ToString()
                + "," + TradesRecordDo.TradeType.cod.ToString()
                + "," + TradesRecordDo.TradeType.ec.ToString()
                + "," + TradesRecordDo.TradeType.guarantee_trade.ToString()
                + "," + TradesRecordDo.TradeType.super_market_cod_trade.ToString()
                + "," + TradesRecordDo.TradeType.super_market_trade.ToString());
            req.setParam("status", tradeStatus.ToString());

            // Only finished trades get a creation-time window, bounded by
            // Tools.GetFormatDateTime(-3) and Tools.GetFormatDateTime(0). Other statuses are
            // counted without one.
            if (tradeStatus.Equals(TradesRecordDo.TradeStatus.TRADE_FINISHED))
            {
                req.setParam("start_created", Tools.GetFormatDateTime(-3));
                req.setParam("end_created", Tools.GetFormatDateTime(0));
            }
            // The wrapper carries the status through the asynchronous call; the callback unwraps
            // it and restores the caller's context.
            context = new TradeCountContext(tradeStatus, context);
            req.SendApiRequest(context, 3);

            return TbResultCode.RESULT_WAITING_RESPONSE;
        }

        public Dictionary<TradesRecordDo.TradeStatus, TradesRecordDo> getTradeDoMap()
        {
            return m_TradeRecordDoMap;
        }

        public override void AsyncRequestCallback(int reqType, TbResultCode resultInt, string description, object context, Dictionary<string, object> auctionResult)
        {
            // 检查请求类型
            switch (reqType)
            {
                case (int)ApiRequest.ApiRequestType.My_TradesCount:
                    if (context is TradeCountContext)
                    {
                        TradeCountContext tmpCtx = context as TradeCountContext;
                        // The caller's own context replaces the wrapper, so the base callback sees
                        // exactly what fetchData was given.
                        context = tmpCtx.context;
                        // fetchData stores the request in the map before sending, so this lookup
                        // finds an entry for the status.
                        if (m_TradesReqMap[tmpCtx.tradeStatus] != null)
                        {
                            m_TradesReqMap[tmpCtx.tradeStatus].removeObserver(this);
                        }
                        if (resultInt == TbResultCode.RESULT_SUCCESS)
                        {
                            TradesRecordDo tmpTradeDo = (TradesRecordDo)auctionResult["resultData"];
                            m_TradeRecordDoMap[tmpCtx.tradeStatus] = tmpTradeDo;
                        }
                    }

                    break;
                default:
                    break;
            }
            base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
        }

        private class TradeCountContext
        {
             public TradesRecordDo.TradeStatus tradeStatus;
             public object context;

             public TradeCountContext(TradesRecordDo.TradeStatus _tradeStatus,object _context)
            {
                this.tradeStatus = _tradeStatus;
                this.context = _context;
            }
        }
   
        #endregion
    }
}
