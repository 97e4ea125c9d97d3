/*
 * Wraps a create-order request for one order item. The constructor registers a TradeOrderImp with
 * the base model, SetParams and SetItemData configure it through chained calls, FetchData sends
 * the request, and the callback copies the returned next URL into the item data. SetItemData has
 * to run before a successful reply arrives, because the callback writes to that item.
 */
using com.norvalia.belrivia;
using com.norvalia.communication;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 创建订单Item Model
    /// </summary>
    public class AuctionCreateOrderItemModel : ItemModelBase
    {
        /// <summary>
        /// 创建订单请求
        /// </summary>
        TradeOrderImp tradeOrderImp;

        /// <summary>
        /// 当前创建订单数据项
        /// </summary>
        private AuctionCreateOrderItemData itemData;

        public AuctionCreateOrderItemModel()
        {
            tradeOrderImp = new TradeOrderImp();
            SetImpPro(tradeOrderImp);
        }
        /// <summary>
        /// 设置Model请求所需参数
        /// </summary>
        /// <param name="tradeOrderParam"></param>
        public AuctionCreateOrderItemModel SetParams(TradeOrderParam tradeOrderParam)
        {
            // Returns this so calls can be chained, e.g. new
            // AuctionCreateOrderItemModel().SetParams(p).SetItemData(d).
            tradeOrderImp.SetParams(tradeOrderParam);//传入下单Id
            return this;
        }
        /// <summary>
        /// 设置Model请求所需参数
        /// </summary>
        /// <param name="itemData"></param>
        public AuctionCreateOrderItemModel SetItemData(AuctionCreateOrderItemData itemData)
        {
            this.itemData = itemData;
            return this;
        }
        public void FetchData()
        {
            tradeOrderImp.createOrder(null);
        }
        /// <summary>
        /// 返回结果
        /// </summary>
        /// <param name="eId"></param>
        /// <param name="rId"></param>
        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            string alipayUrl;
            switch (eId)
            {
                //创建订单
                case 220:
                    // The method name is set before the result check, so it is set on both success
                    // and failure; other event ids are ignored.
                    SetMethod("AUCTION_CREATEORDER_REQ");
                    if (rId == TbResultCode.RESULT_SUCCESS)
                    {
                        alipayUrl = tradeOrderImp.getTradeOrderItem().NextUrl;
                        itemData.AlipayUrl = alipayUrl;
                    }
                    break;
            }
        }
    }
}
