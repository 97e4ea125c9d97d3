/*
 * Loads logistics detail for an order and turns it into an OrderDetailLogisticsItemData with one
 * row per tracking entry, then raises the call event with that data. GetLogistics(string) sets the
 * order id on the item created in the constructor and starts the fetch. The result comes back
 * through RequestCallbackFunc under event 263. The other GetLogistics overload swaps in a
 * caller-supplied item and starts its fetch.
 */
using LanroVik.MVVM.Contracts;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.belrivia;
using com.norvalia.common;
using System.Collections.ObjectModel;
using Microsoft.Phone.Controls;

namespace DorviNix.ViewModels
{
    public class OrderDetailLogisticsListModel : ItemModelBase
    {
        public event EventHandler<TMLogisticEventArgs> call;
        public void GetLogistics(LogisticsItem logisticItem)
        {
            item = logisticItem;
            // Each call adds another subscription to the empty handler below; unlike the
            // constructor, this path does not call SetImpPro for the new item.
            logisticItem.HandleTBEvent += new EventHandler<TBEventArgs>(logisticItem_HandleTBEvent);
            logisticItem.FetchLogisticsDetail(null);
        }

        void logisticItem_HandleTBEvent(object sender, TBEventArgs e)
        {
            
            
        }


        private LogisticsItem item;
        private OrderDetailLogisticsItemData itemDesc;
        public OrderDetailLogisticsListModel()
        {
            item = new LogisticsItem();
            SetImpPro(item);
        }
        public void GetLogistics(string id)
        {

            item.PayOrderId = id;
            item.FetchLogisticsDetail(null);
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case 263:
                    // Set for every result of event 263; the data is built only on success.
                    SetMethod("LOGISTICS_REQ");
                    if (rId == TbResultCode.RESULT_SUCCESS)
                    {
                        LogisticsDetail it = item.LogisticsDetail;
                        // Reverse is called on Detail before the rows are read from it.
                        it.Detail.Reverse();
                        itemDesc = new OrderDetailLogisticsItemData();
                        itemDesc.ListData = new ObservableCollection<OrderDetailLogisticsListItemData>();
                        int i = 1;
                        foreach (LogisticsItemInfo json in it.Detail)
                        {
                            OrderDetailLogisticsListItemData aa = new OrderDetailLogisticsListItemData();
                            aa.DateDetial = json.StatusTime.ToString();
                            aa.LogisticsDetail = json.StatusDesc;
                            // i counts from 1, so only the last entry gets the bottom margin. With
                            // 3 entries, the third row has i == 3 and receives 0,0,0,28.
                            if (i == it.Detail.Count)
                            {
                                aa.ListMargin = "0,0,0,28";
                            }
                            i++;
                            itemDesc.ListData.Add(aa);
                        }

                        // The status becomes the type name when that name equals the fixed label,
                        // and the order status otherwise.
                        itemDesc.LogisticsType = it.LogisTypeName;
                        if (it.LogisTypeName == "不需要物流")
                        {
                        
                            itemDesc.LogisticsStatus = it.LogisTypeName;
                        }
                        else
                        {
                            itemDesc.LogisticsStatus = it.OrderStatus;
                        }

                        // Checked after the status is chosen, so with no entries this placeholder
                        // text replaces either status, and the list is collapsed in favour of the
                        // message.
                        if (it.Detail.Count == 0)
                        {
                            itemDesc.LogisticsStatus = "该订单无流转信息";
                            itemDesc.IsLogisticVisible = Visibility.Collapsed;
                            itemDesc.IsMessageVisible = Visibility.Visible;
                        }
                        itemDesc.LogisticsNo = it.OrderCode;
                        // Only an empty string triggers the placeholder; a null Name or MailNo is
                        // copied through unchanged.
                        if (it.Name == "")
                        {
                            itemDesc.LogisticsCompany = "无";
                        }
                        else
                        {
                            itemDesc.LogisticsCompany = it.Name;
                        }
                        if (it.MailNo == "")
                        {
                            itemDesc.DeliveryNo = "未指定运单号";
                        }
                        else
                        {
                            itemDesc.DeliveryNo = it.MailNo;
                        }

                       
                        // The sender passed is null, so handlers get the result only from
                        // arg.item.
                        TMLogisticEventArgs arg = new TMLogisticEventArgs(eId);
                        arg.item = itemDesc;
                        call(null, arg);
                        
                    }
                    break;
                default:

                    break;
            }
        }
    }
}
