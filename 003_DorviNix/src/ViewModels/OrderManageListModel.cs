/*
 * Paged list of trades for one trade status. The status passed to the constructor configures the
 * TradesRecordDo provider and selects the request name that GetMethod returns. InitListItemData
 * fills an OrderManageItemData from each TradeItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.ViewModels;
using System.Diagnostics;
using LanroVik.Core;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class OrderManageListModel : TMPageListBoxModelBase
    {
        TradesRecordDo tradesRecordDo;
        TradesCountImp tradesCountImp;
        TradesRecordDo.TradeStatus _tradeStatus;
        public OrderManageListModel(TradesRecordDo.TradeStatus tradeStatus)
        {
            if (tradesRecordDo == null)
            {
                tradesRecordDo = new TradesRecordDo();
            }
            tradesRecordDo.SetStatus(tradeStatus);
            _tradeStatus = tradeStatus;
            this.SetPageDataModel(tradesRecordDo.DataProvider_TradesItem);
        }

        public override LanroVik.ViewModels.TBListItemData CreateListItemData(int index)
        {
            TBLog.WriteLine(TBLog.TBLogType.TBPAGELISTBOX_LOG, index.ToString());
            return new OrderManageItemData(index, false);
        }

        public override void InitListItemData(LanroVik.ViewModels.TBListItemData listItemData, object data)
        {
            if (listItemData is OrderManageItemData && data is TradeItem)
            {
                OrderManageItemData itemData = listItemData as OrderManageItemData;
                TradeItem item = data as TradeItem;
                // The title comes from the first order, so a trade with an empty OrderList throws
                // here.
                itemData.Title = item.OrderList[0].Title;
                itemData.Tradeitem = item;
                itemData.PostFee = item.PostFee;
                itemData.Image = item.PicPath;
                // Keeps the first 10 characters of Created; a shorter string throws
                // ArgumentOutOfRangeException.
                itemData.OrderDate = item.Created.Substring(0, 10);
                itemData.OrderNo = item.Tid;
                itemData.SellerNick = item.SellerNick;
                //总数量
                int Count = 0;
                //计算订单单笔价格
                double Totalprice;
                // When the trade's own Num is empty, the count is the sum of its orders' Num
                // values, so orders of "2" and "3" give "5". Otherwise the trade's Num is shown as
                // it is, including null. A non-numeric order Num throws FormatException.
                if (item.Num == "")
                {
                    foreach (OrderItem o in item.OrderList)
                    {
                        Count += int.Parse(o.Num);
                    }
                    itemData.Count = Count.ToString();
                    Totalprice = 0;
                    foreach (OrderItem o in item.OrderList)
                    {
                        Totalprice += double.Parse(o.Payment);
                    }
                }
                else
                {
                    itemData.Count = item.Num;
                    double Totalprice1 = 0;
                    foreach (OrderItem o in item.OrderList)
                    {
                        Totalprice1 += double.Parse(o.Payment);
                    }
                }
                // The displayed total is the trade's own Payment, not a sum of its orders: "12.50"
                // parses to 12.5 and shows as "￥12.5".
                itemData.TotalFee = "￥" + double.Parse(item.Payment).ToString();
            }
        }

        public override string GetMethod()
        {
            // Only these three statuses have a request name; any other status makes GetMethod
            // throw.
            if (_tradeStatus == TradesRecordDo.TradeStatus.TRADE_STATUS_WAIT_BUYER_PAY)
            {
                return "WAIT_BUYER_PAY";
            }
            else if (_tradeStatus == TradesRecordDo.TradeStatus.TRADE_STATUS_WAIT_BUYER_CONFIRM_GOODS)
            {
                return "WAIT_BUYER_CONFIRM_GOODS";
            }
            else if (_tradeStatus == TradesRecordDo.TradeStatus.TRADE_STATUS_TRADE_FINISHED)
            {
                return "TRADE_FINISHED";
            }
            throw new Exception("Method have error");
        }
    }
}
