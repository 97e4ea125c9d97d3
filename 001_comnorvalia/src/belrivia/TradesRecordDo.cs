/*
 * Holds a trade count and lazily builds a paged remote data source for trades filtered by one
 * status. The status lives in a single GetTradesParam, which the source receives when it is
 * created. SetStatus writes into that same object and passes it back to the source once the source
 * exists. AsyncDataCallback subscribes the source's handleTBEvent to this object's HandleTBEvent
 * before the base class handles the reply.
 */
using System;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// 交易记录：某一交易状态的交易数，以及按该状态分页取交易列表的数据源
    /// </summary>
    public class TradesRecordDo : BaseBusiness
    {
        /// <summary>
        /// 交易状态。名称即发给服务器的 status；同义名排在后面，ToString 取前面的名称
        /// </summary>
        public enum TradeStatus
        {
            INVALID_STATUS = 0,//不按状态过滤
            WAIT_BUYER_PAY = 1,//等待买家付款
            WAIT_SELLER_SEND_GOODS = 2,//等待卖家发货
            WAIT_BUYER_CONFIRM_GOODS = 3,//等待买家确认收货
            TRADE_FINISHED = 4,//交易成功

            /// <summary>
            /// These synonyms share numbers with the five statuses above, so they compare equal to
            /// them and cannot sit beside them as case labels in one switch.
            /// </summary>
            FINISHED = TRADE_FINISHED,
            waitconfirmOrder = WAIT_BUYER_CONFIRM_GOODS,
            TRADE_STATUS_WAIT_BUYER_PAY = WAIT_BUYER_PAY,
            TRADE_STATUS_WAIT_BUYER_CONFIRM_GOODS = WAIT_BUYER_CONFIRM_GOODS,
            TRADE_STATUS_TRADE_FINISHED = TRADE_FINISHED,
        }

        /// <summary>
        /// 交易类型
        /// </summary>
        public enum TradeType
        {
            auto_delivery,
            cod,
            ec,
            guarantee_trade,
            super_market_cod_trade,
            super_market_trade,
        }

        /// <summary>
        /// 交易数
        /// </summary>
        public long tradeCount = 0;

        private GetTradesParam m_TradesParam = new GetTradesParam();

        private TBRemoteDataProvider m_DataProvider_TradesItem = null;

        /// <summary>
        /// 按当前状态分页取交易列表（TradeItem），首次读取时创建
        /// </summary>
        public TBRemoteDataProvider DataProvider_TradesItem
        {
            get
            {
                // Any read of this property, including the one in AsyncDataCallback, creates the
                // source on first use and subscribes this object to it as an observer.
                if (m_DataProvider_TradesItem == null)
                {
                    m_DataProvider_TradesItem = new TBRemoteDataProvider(new GetTradesDetailConnHelper());
                    m_DataProvider_TradesItem.setParam(m_TradesParam);
                    m_DataProvider_TradesItem.registerObserver(this);
                }
                return m_DataProvider_TradesItem;
            }
        }

        /// <summary>
        /// 分页数据返回：如其它 Imp，把结果交给数据源 HandleTBEvent 的订阅者（列表）
        /// </summary>
        public override void AsyncDataCallback(int reqType, TbResultCode resultInt, string desc, object context)
        {
            // Removing before adding leaves exactly one subscription however many replies arrive;
            // adding alone would stack one more handler on every reply.
            this.HandleTBEvent -= DataProvider_TradesItem.handleTBEvent;
            this.HandleTBEvent += DataProvider_TradesItem.handleTBEvent;
            base.AsyncDataCallback(reqType, resultInt, desc, context);
        }

        public void SetStatus(TradeStatus status)
        {
            m_TradesParam.status = status;
            // Before the source exists there is nothing to update, because the getter passes
            // m_TradesParam, status included, when it creates the source.
            if (m_DataProvider_TradesItem != null)
            {
                m_DataProvider_TradesItem.setParam(m_TradesParam);
            }
        }
    }
}
