/*
 * Drives an order-management page with three pivot tabs: index 0 shows finished trades, 1 trades
 * waiting for payment and 2 trades waiting for the buyer to confirm goods. Each tab has its own
 * list model and count model, and the count models report their text through a call event into one
 * shared WaitToPayCount object that the view binds to. Changing the selected pivot runs a method
 * named after the trade status, and DataBind matches those names to attach a completion handler
 * and start the first fetch of that list. The selected pivot index is saved to and restored from
 * page state, and selecting an order navigates to the order detail page.
 */
using System;
using System.Collections.Generic;
using LanroVik.Core;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using LanroVik.ViewModels;
using com.norvalia.belrivia;
using System.Windows;
using System.ComponentModel;
using System.Collections;
using System.Windows.Threading;

namespace DorviNix.ViewModels
{
    public class OrderManageViewModel : TMViewModelBase
    {
        /// <summary>
        /// Creates an new instance of OrderManageViewModel class.
        /// </summary>
        public OrderManageViewModel()
        {
            // Reads the bound Selecteditem rather than the command parameter. The order's
            // Tradeitem is passed as tradeItem, and Selecteditem is reset to null before
            // navigating so that choosing the same order again is seen as a change by its setter.
            OrderManageListBoxSelectionChanged = new ActionCommand<object>(o => 
            {
                OrderManageItemData ordermanagedata = Selecteditem as OrderManageItemData;
                if (ordermanagedata != null)
                {
                    Dictionary<string, object> paramsDic = new Dictionary<string, object>();
                    paramsDic.Add("tradeItem", ordermanagedata.Tradeitem);
                   
                    Selecteditem = null;
                    NavigationService.RequestNavigationWithParam(DorviNix.PageType.Get(DorviNix.PageType.EnumType.OrderDetailPage), paramsDic);
                    
                }
            });

            RefreshActionCommand = new ActionCommand<object>(o =>
            {
                Refresh();

            });
        }

        #region data
        #region 订单数据数据      
        /// <summary>
        /// Each list model is built for one trade status and each count model fetches one count;
        /// all six are created with the view model, so their properties are non-null from
        /// construction.
        /// </summary>
        private OrderManageListModel orderManageWaitToPayListModelCollection = new OrderManageListModel(TradesRecordDo.TradeStatus.WAIT_BUYER_PAY);
        private OrderManageListModel orderManageWaitToConfirmListModelCollection = new OrderManageListModel(TradesRecordDo.TradeStatus.WAIT_BUYER_CONFIRM_GOODS);
        private OrderManageListModel orderManageFinishedListModelCollection = new OrderManageListModel(TradesRecordDo.TradeStatus.TRADE_FINISHED);

        private OrderManageWaitToPayCountListModel orderManageWaitToPayCount = new OrderManageWaitToPayCountListModel();
        private OrderManageWaitToConfirmCountListModel orderManageWaitToConfirmCount = new OrderManageWaitToConfirmCountListModel();
        private OrderManageFinishedCountListModel orderManageFinishedCount = new OrderManageFinishedCountListModel();


        /// <summary>
        /// Null until OnInitializedFinished creates it, which happens before the count handlers
        /// that write into it are attached.
        /// </summary>
        private WaitToPayCount waitToPay;
        /// <summary>
        /// Pivot index, expected to be 0 to 2; any other value selects no list in SelectionChanged
        /// or Refresh.
        /// </summary>
        private int _pivotSelected = 0;
        private object _selecteditem;


        public OrderManageListModel OrderManageWaitToPayListModelCollection
        {
            get { return orderManageWaitToPayListModelCollection; }
            set
            {
                if (value == orderManageWaitToPayListModelCollection) return;

                orderManageWaitToPayListModelCollection = value;
                RaisePropertyChanged("OrderManageWaitToPayListModelCollection");
            }
        }

        public OrderManageListModel OrderManageWaitToConfirmListModelCollection
        {
            get { return orderManageWaitToConfirmListModelCollection; }
            set
            {
                if (value == orderManageWaitToConfirmListModelCollection) return;

                orderManageWaitToConfirmListModelCollection = value;
                RaisePropertyChanged("OrderManageWaitToConfirmListModelCollection");
            }
        }

        public OrderManageListModel OrderManageFinishedListModelCollection
        {
            get { return orderManageFinishedListModelCollection; }
            set
            {
                if (value == orderManageFinishedListModelCollection) return;

                orderManageFinishedListModelCollection = value;
                RaisePropertyChanged("OrderManageFinishedListModelCollection");
            }
        }


        /// <summary>
        /// The call handlers are attached in OnInitializedFinished to the count model held at that
        /// moment, so a model assigned here afterwards has no handler feeding WaitToPay.
        /// </summary>
        public OrderManageWaitToPayCountListModel OrderManageWaitToPayCount
        {
            get { return orderManageWaitToPayCount; }
            set
            {
                if (value == orderManageWaitToPayCount) return;

                orderManageWaitToPayCount = value;
                RaisePropertyChanged("OrderManageWaitToPayCount");
            }
        }
        
        public OrderManageWaitToConfirmCountListModel OrderManageWaitToConfirmCount
        {
            get { return orderManageWaitToConfirmCount; }
            set
            {
                if (value == orderManageWaitToConfirmCount) return;

                orderManageWaitToConfirmCount = value;
                RaisePropertyChanged("OrderManageWaitToConfirmCount");
            }
        }

        public OrderManageFinishedCountListModel OrderManageFinishedCount
        {
            get { return orderManageFinishedCount; }
            set
            {
                if (value == orderManageFinishedCount) return;

                orderManageFinishedCount = value;
                RaisePropertyChanged("OrderManageFinishedCount");
            }
        }


        /// <summary>
        /// 订单数类
        /// </summary>
        public WaitToPayCount WaitToPay
        {
            get { return waitToPay; }
            set
            {
                if (value == waitToPay) return;

                waitToPay = value;
                RaisePropertyChanged("WaitToPay");
            }
        }

        #endregion

        /// <summary>
        /// Both commands ignore their parameter: selection reads Selecteditem and refresh calls
        /// Refresh.
        /// </summary>
        public IActionCommand OrderManageListBoxSelectionChanged { get; private set; }
        public IActionCommand RefreshActionCommand { get; private set; }
        

        public int PivotSelectedIndex
        {
            get { return _pivotSelected; }
            // SelectionChanged runs only when the index actually changes, so setting the same tab
            // again starts no load, while every assignment is still logged.
            set
            {
                if (_pivotSelected != value)
                {
                    _pivotSelected = value;
                    SelectionChanged();
                }
                TBLog.WriteLine("OrderManageViewModel: pivot selectedIndex = " + value);                
            }
        }

        public object Selecteditem
        {
            get 
            {
                return _selecteditem;
            }
            set
            {
                if (_selecteditem != value )
                {
                    _selecteditem = value;
                    RaisePropertyChanged("Selecteditem");
                }

            }
        }
      
 #endregion data

        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            // WaitToPay must exist before the handlers below are attached, because each of them
            // writes one field of it from the event's m_Description.
            WaitToPay = new WaitToPayCount();
            
            OrderManageWaitToPayCount.call += new EventHandler<TBEventArgs>((s, e) =>
            {
                this.WaitToPay.WaitToPay = e.m_Description;
            });
            OrderManageWaitToConfirmCount.call += new EventHandler<TBEventArgs>((s, e) =>
            {
                this.WaitToPay.WaitToConfirm = e.m_Description;
            });
            OrderManageFinishedCount.call += new EventHandler<TBEventArgs>((s, e) =>
            {
                this.WaitToPay.Finished = e.m_Description;
            });


            // The counts for all three tabs are fetched only after the handlers are attached, so
            // results raised through call reach WaitToPay and replace its "..." placeholders.
            OrderManageWaitToPayCount.FetchData();
            OrderManageWaitToConfirmCount.FetchData();
            OrderManageFinishedCount.FetchData();

            // Loads the list for the current pivot explicitly, because the property setter
            // triggers only on a change and the initial index 0 never changes by itself.
            SelectionChanged();

        }
        private void Refresh() //刷新按钮
        {
            OrderManageWaitToPayCount.FetchData();
            OrderManageWaitToConfirmCount.FetchData();
            OrderManageFinishedCount.FetchData();

            // All three counts are refreshed, but only the visible tab's list is cleared and
            // reloaded. With index 1 selected, for example, the waiting-for-payment list is
            // refreshed while the finished and confirm lists keep their items.
            switch (PivotSelectedIndex)
            {
                case 0:
                    
                    OrderManageFinishedListModelCollection.Clear();
                    OrderManageFinishedListModelCollection.RefreshData();
                     break;
                case 1:
                
                    OrderManageWaitToPayListModelCollection.Clear();
                    OrderManageWaitToPayListModelCollection.RefreshData();
                     break;
                case 2:
                
                    OrderManageWaitToConfirmListModelCollection.Clear();
                    OrderManageWaitToConfirmListModelCollection.RefreshData();
                     break;
            }
        }


        private void SelectionChanged() //Pivot turn to Pivot
        {
            // Maps the index to a status name that DataBind switches on: 0 gives TRADE_FINISHED, 1
            // gives WAIT_BUYER_PAY and 2 gives WAIT_BUYER_CONFIRM_GOODS.
            switch (_pivotSelected)
            {
                case 0:
                    RunMethod("TRADE_FINISHED", false, true, true, false);
                    break;
                case 1:
                    RunMethod("WAIT_BUYER_PAY", false, true, true, false);
                    break;
                case 2:
                    RunMethod("WAIT_BUYER_CONFIRM_GOODS", false, true, true, false);
                    break;
            }

        }

        protected override void DataBind( string m)
        {
            switch (m)
            {
                case "WAIT_BUYER_PAY": //待付款
                    // Removing the handler before adding it keeps this code from subscribing it a
                    // second time when the same tab is bound again, so a completion is not handled
                    // twice.
                    OrderManageWaitToPayListModelCollection.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    OrderManageWaitToPayListModelCollection.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    OrderManageWaitToPayListModelCollection.FirstFetchData();
                    break;
                case "WAIT_BUYER_CONFIRM_GOODS": //待验收
                    OrderManageWaitToConfirmListModelCollection.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    OrderManageWaitToConfirmListModelCollection.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    OrderManageWaitToConfirmListModelCollection.FirstFetchData();
                    break;
                case "TRADE_FINISHED":  //已完成
                    OrderManageFinishedListModelCollection.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    OrderManageFinishedListModelCollection.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    OrderManageFinishedListModelCollection.FirstFetchData();
                    break;
            }
        }

        protected override void GetDataCompleted(string method)
        {

        }

        /// <summary>
        /// 反序列化,写回 pivot控件的 selected index
        /// </summary>
        /// <param name="pageState"></param>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            if (pageState != null)
            {
                // The current field value is passed as the third argument. Assigning through the
                // property means that a restored 2 while the field is 0 triggers SelectionChanged
                // and starts the WAIT_BUYER_CONFIRM_GOODS load, while an unchanged index triggers
                // nothing.
                this.PivotSelectedIndex = TBTombstoneHelper.RestoreStructValue<int>(
                   pageState, "tombstone_contorl_pivot_property_selectedindex", this._pivotSelected);
            }
        }

        /// <summary>
        /// 序列化，存储 pivot控件的 selected index 字段 值
        /// </summary>
        /// <param name="pageState"></param>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            // Stores the field directly under the same key that Restore reads, so the two key
            // strings must stay identical.
            TBTombstoneHelper.SaveVaule( pageState, "tombstone_contorl_pivot_property_selectedindex", this._pivotSelected);
        }

    }
    /// <summary>
    /// Holds the three order-count strings shown by the view; each starts as "..." until a count
    /// model reports a value.
    /// </summary>
    public class WaitToPayCount : INotifyPropertyChanged
    {
        public string WaitToPay
        {
            get
            {
                return waitToPay;
            }
            set
            {
                
                // Unlike the other two setters, this one ignores null, and any non-null value
                // raises WaitToPay even if it is unchanged.
                if (value != null )
                {
                    waitToPay = value;
                    NotifyPropertyChanged("WaitToPay");
                }
            }

        }
        public string WaitToConfirm
        {
            get
            {
                return waitToConfirm;
            }
            set
            {
                if (value != waitToConfirm)
                {
                    waitToConfirm = value;
                    NotifyPropertyChanged("WaitToConfirm");
                }

            }
        }
        public string Finished
        {
            get
            {
                return finished;
            }
            set
            {
                if (value != finished)
                {
                    finished = value;
                    NotifyPropertyChanged("Finished");
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the handler to a local before the null check keeps a subscriber removed
            // between the check and the call from causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        private string waitToPay = "...";
        private string waitToConfirm = "...";
        private string finished = "...";
    }
}
