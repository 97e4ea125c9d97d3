/*
 * Turns one trade record into the data object bound by the order detail view. It builds one row
 * per order item, each row also holding the whole trade, and adds status text, total, receiver and
 * id fields.
 */
using com.norvalia.belrivia;
using System.Collections.ObjectModel;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 交易详情数据视图模型绑定类
    /// </summary>
    public class OrderAndGoodDetailListModel
    {

        public OrderDetailItemData DataBind(com.norvalia.belrivia.TradeItem tradeItem) {

            OrderDetailItemData data = new OrderDetailItemData();
            data.ListData = new ObservableCollection<OrderDetailListItemData>();
            // tradeItem and its OrderList must be non-null; an empty list gives an empty ListData.
            foreach (com.norvalia.belrivia.OrderItem orderItem in tradeItem.OrderList) {
                OrderDetailListItemData listData = new OrderDetailListItemData();
                listData.Item = tradeItem;
                listData.Title = orderItem.Title;
                listData.PicPath = orderItem.PicPath;
                listData.Num = orderItem.Num;
                listData.Price = orderItem.Price;
                data.ListData.Add(listData);
            }
            // The creation time field is filled from the pay time.
            data.OrderCreateTime = tradeItem.PayTime;
            // Four statuses map to display text: finished, waiting for receipt confirmation,
            // waiting for shipment and waiting for payment. Any other status leaves OrderStatus
            // unset.
            switch (tradeItem.Status)
            {
                case "TRADE_FINISHED":
                    data.OrderStatus = "交易成功";
                    break;
                case "WAIT_BUYER_CONFIRM_GOODS":
                    data.OrderStatus = "等待买家确认收货";
                    break;
                case "WAIT_SELLER_SEND_GOODS":
                    data.OrderStatus = "等待卖家发货";
                    break;
                case "WAIT_BUYER_PAY":
                    data.OrderStatus = "等待买家付款";
                    break;
            }
            // The yuan sign is put before the payment text as it is, with no number formatting.
            data.OrderTotalFee = "￥" + tradeItem.Payment;
            data.OrderAddress = tradeItem.ReceiverAddress;
            data.OrderConsignee = tradeItem.ReceiverName;
            data.OrderContact = tradeItem.ReceiverMobile;
            data.OrderID = tradeItem.Sid;
            data.AliPayID = tradeItem.AlipayNo;
            data.SellerID = tradeItem.SellerNick;
            // State, city and district are joined with no separator.
            data.ProvinceCityDistrict = tradeItem.ReceiverState + tradeItem.ReceiverCity + tradeItem.ReceiverDistrict;
            return data;
        }

    }
}
