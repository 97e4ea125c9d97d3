/*
 * Paged list box model that connects an IPageDataModel to the list UI. FirstFetchData, FetchMore
 * and RefreshData ask the data model for data. Its result callback is posted to the UI dispatcher
 * and moves Status, after which AddListItemData turns the next page of the source list into list
 * items. Every status change updates the text of a trailing more-info item and raises
 * TBPageListBoxModelStatusChanged on the dispatcher. An optional Delegate can cancel each
 * operation, and network state events show or hide the shared progress bar.
 */
using System;
using System.Collections.Generic;
using LanroVik.Controls;
using LanroVik.Core;
using System.Windows;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace LanroVik.ViewModels
{
    public abstract class TBPageListBoxModel : TBListBoxModel, INotifyNetworkStateChanged
    {
        /// <summary>
        /// Raised when network activity starts or ends; the constructor subscribes this model's own
        /// handler, which drives the progress bar from these events.
        /// </summary>
        public event TBNetworkStateChangedEventHandler OnNetworkStateChanged;
        protected void RiseNetworkStateChangedEvent(TBNetworkStateChangedEventArgs args)
        {
            // The event is logged before it is raised, whether or not anyone else is listening.
            TBLog.WriteLine(GetType().ToString() + " Rise event: OnNetworkStateChanged " + args.NewState.ToString());
            if (OnNetworkStateChanged != null)
            {
                OnNetworkStateChanged(this, args);
            }
        }

        /// <summary>
        /// Raised on the UI thread when a successful result arrives while the list holds no items;
        /// the sender is this model and the args are null.
        /// </summary>
        public event EventHandler OnFirstFetchingDataDone;

        /// <summary>
        /// Set once through SetPageDataModel; while it is null, the fetch and add methods skip
        /// their work.
        /// </summary>
        protected IPageDataModel dataModel;

        public bool DisplayProgressBar
        {
            get;
            set;
        }

        /// <summary>
        /// Affects only the more-info text: when true, the waiting states show the fetching message
        /// instead of a waiting message.
        /// </summary>
        internal bool AutoLoadMore //默认不为  自动更新Item
        {
            get;
            set;
        }

        /// <summary>
        /// Optional gatekeeper: each of its Should methods can cancel the matching operation by
        /// returning false, and when it is null nothing is cancelled.
        /// </summary>
        public TBPageListBoxModelDelegate Delegate //默认为Null
        {
            get;
            set;
        }
        /// <summary>
        /// Returns the data model's total, or 0 before a data model is set.
        /// </summary>
        public int GetTotalItemsCount()
        {
            if (dataModel != null)
            {
                return dataModel.GetTotalItemsCount();
            }
            return 0;
        }

        #region  Override and Add 

        /// <summary>
        /// 获取Items的数量，是否包含加载更多信息Item的数量
        /// </summary>
        public override int Count
        {
            // For example, 5 list items with the more-info item in use give a Count of 6, and
            // index 5 of the indexer returns MoreInfoItem.
            get
            {
                if (UsingMoreInfoItem) //因为有该字段多了一个控制加载消息的ListBoxItem,在此处理
                {
                    return base.Count + 1;
                }
                return base.Count;
            }
        }

        public override void Clear()
        {
            base.Clear();
            // totalItemsCount is reset only if the base Clear actually emptied the cache, so it
            // keeps matching the placed items.
            if (cache.Count == 0)
            {
                totalItemsCount = 0;
            }
        }

        public override object this[int index]
        {
            get
            {
                // The position just past the real items maps to the more-info item, and every
                // other index goes to the base list.
                if (UsingMoreInfoItem && index == base.Count)
                {
                    return MoreInfoItem;
                }
                return base[index];
            }
            set
            {
                throw new NotImplementedException();
            }
        }


        public override void RemoveAt(int index)
        {
            // The placed-item count drops only if the base removal actually shrank the cache.
            int count = cache.Count;
            base.RemoveAt(index);
            if (cache.Count < count)
            {
                totalItemsCount--;
            }
        }

        #endregion




        #region MoreInfo
        /// <summary>
        /// 用于显示提示玩家加载更多的ListItem
        /// </summary>
        public TBPageListItemData MoreInfoItem
        {
            // Created on first use through the subclass's CreateListItemData with index -1 and
            // flagged as the more-info item. A factory that returns any other type makes this
            // getter throw.
            get
            {
                if (moreInfoItem == null)
                {
                    TBListItemData data = CreateListItemData(-1);
                    if (data is TBPageListItemData)
                    {
                        this.moreInfoItem = data as TBPageListItemData;
                        this.moreInfoItem.isMoreInfoItem = true;
                    }
                    else
                    {
                        throw new Exception("TBPageListBoxModel  CreateListItemData MoreInfoItem isn't TBPageListItemData");
                    }
                }
                return moreInfoItem;
            }
        }
        private TBPageListItemData moreInfoItem = null;

        /// <summary>
        /// True by default; while true, Count includes one extra entry for the trailing more-info
        /// row.
        /// </summary>
        public bool UsingMoreInfoItem
        {
            get;
            internal set;
        }

        #endregion

        #region MoreInfoTip


        /// <summary>
        /// The default page is 12 source items per fetch or add, and PageSize keeps this value
        /// positive.
        /// </summary>
        private int pageSize = 12;   //加载条目数
        #endregion

        #region Constructor
        
        /// <summary>
        /// Defaults: the more-info item is shown, load-more is manual, and the progress bar is
        /// displayed. The model also listens to its own network state event.
        /// </summary>
        public TBPageListBoxModel()
        {
            UsingMoreInfoItem = true;
            AutoLoadMore = false;
            DisplayProgressBar = true;
            OnNetworkStateChanged += new TBNetworkStateChangedEventHandler(TBPageListBoxModel_OnNetworkStateChanged);
        }

        private void TBPageListBoxModel_OnNetworkStateChanged(object sender, TBNetworkStateChangedEventArgs e)
        {
            // Connecting shows the shared progress bar and Finished hides it; other states are
            // ignored.
            if (e.NewState == TBNetworkState.Connecting)
            {
                TBProgressBar.Show();
            }
            else if (e.NewState == TBNetworkState.Finished)
            {
                TBProgressBar.Hide();
            }
        }
        #endregion
        /// <summary>
        /// Maps each status to the text shown in the more-info item, and subclasses may override
        /// it. Statuses not listed here, and AddingListItems without AutoLoadMore, give an empty
        /// string.
        /// </summary>
        public virtual string GetMoreInfoString(TBPageListBoxModelStatus status)//默认如下
        {
            string moreInfo = "";
            switch (status)
            {
                case TBPageListBoxModelStatus.InitWithoutItems:
                    moreInfo = "";
                    break;
                case TBPageListBoxModelStatus.AddingListItems:
                    if (AutoLoadMore)
                    {
                        moreInfo = "正在联网获取数据...";
                    }
                    break;
                case TBPageListBoxModelStatus.WaitToAddListItems:  //等待add item 用于过渡
                    if (AutoLoadMore == false)
                    {
                        moreInfo = "等待加载数据...";
                    }
                    else
                    {
                        moreInfo = "正在联网获取数据...";
                    }
                    break;
                case TBPageListBoxModelStatus.FinishedAddListItems:
                    moreInfo = "向上拖动以加载更多";
                    break;
                case TBPageListBoxModelStatus.WaitToFetchMore:   //等待从监听器中获取数据 用于过渡
                    if (AutoLoadMore == false)
                    {
                        moreInfo = "等待联网获取数据...";
                    }
                    else
                    {
                        moreInfo = "正在联网获取数据...";
                    }
                    break;
                case TBPageListBoxModelStatus.FetchingData:
                    moreInfo = "正在联网获取数据...";
                    break;
                case TBPageListBoxModelStatus.GetDataError:
                    moreInfo = "获取数据失败，点击重试";
                    break;
                case TBPageListBoxModelStatus.NoNetworkConnection:
                    moreInfo = "获取数据失败，点击重试";
                    break;
                case TBPageListBoxModelStatus.NoData://没有数据
                    moreInfo = "对不起，没有结果";
                    break;
                case TBPageListBoxModelStatus.NoMoreData://没有更多数据
                    moreInfo = "没有更多结果";
                    break;
            }
            return moreInfo;
            
        }

        /// <summary>
        /// Number of source items already turned into list items; it is also the read position in
        /// the data model's source list.
        /// </summary>
        protected int totalItemsCount;//总数量
        /// <summary>
        /// Must be called exactly once with a non-null model, and a second call or a null model
        /// throws. The fetch methods do nothing until it has been called. It also subscribes to the
        /// model's result events.
        /// </summary>
        public void SetPageDataModel(IPageDataModel model)
        {
            if (model != null)
            {
                if (dataModel == null)
                {
                    dataModel = model;
                    dataModel.HandleTBEvent += new EventHandler<TBEventArgs>(dataModel_HandleTBEvent);
                }
                else
                {
                    throw new Exception("SetPageDataModel() more than once");
                }
            }
            else
            {
                throw new Exception("SetPageDataModel()  model == null");
            }
        }

        /// <summary>
        /// The handling is posted to the UI dispatcher, so the status changes and the events they
        /// raise run on the UI thread.
        /// </summary>
        void dataModel_HandleTBEvent(object sender, TBEventArgs e)
        {
            TBLog.WriteLine("HandleTBEvent : dataModel=" + dataModel.ToString());
            if (dataModel != null)
            {
                System.Windows.Threading.Dispatcher uiDispatcher = Deployment.Current.Dispatcher;
                uiDispatcher.BeginInvoke(() =>
                {
                    TBLog.WriteLine("HandleTBEvent : TBResultCode=" + e.m_Result.ToString());
                    // Call some method to update the UI.
                    if (e.m_Result == TbResultCode.TB_RESULT_SUCCESS)                        //success
                    {
                        //如果该列表是第一次获取数据成功
                        if (ListItemCount == 0)
                        {
                            // A ListItemCount of 0 means this is the first successful result since
                            // the list was last emptied.
                            if (OnFirstFetchingDataDone != null)
                            {
                                TBLog.WriteLine("Rise event: TBPageListBoxModel.OnFirstFetchingDataDone");
                                OnFirstFetchingDataDone(this, null);
                            }
                        }
                        //尝试更新状态,从FetchingData 到 WaitToAddListItems
                        TryGoToStatus(TBPageListBoxModelStatus.WaitToAddListItems);
                    }
                    else if (e.m_Result == TbResultCode.TB_RESULT_NO_DATA)                   //no_data
                    {
                        TryGoToStatus(TBPageListBoxModelStatus.NoData);
                    }
                    else if (e.m_Result == TbResultCode.TB_RESULT_ERROR_NO_NETWORK_CONNECTION)        //no_network_connection
                    {
                        TBLog.WriteLine("TBPageListBoxModel NoNetworkConnection: TBResultCode=" + e.m_Result.ToString());
                        TryGoToStatus(TBPageListBoxModelStatus.NoNetworkConnection);
                    }
                    else if (e.m_Result == TbResultCode.TB_RESULT_GET_CACHED_DATA)
                    {
                        TBLog.WriteLine("TBPageListBoxModel GetCachedData: TBResultCode=" + e.m_Result.ToString());
                        // Cached data is handled like a fresh success: the list moves to
                        // WaitToAddListItems and waits for AddListItemData.
                        TryGoToStatus(TBPageListBoxModelStatus.WaitToAddListItems);
                    }
                    else if (e.m_Result == TbResultCode.TB_RESULT_START_REQUEST)     //start_request
                    {
                    }
                    else                                         //get_data_error
                    {
                        TBLog.WriteLine("TBPageListBoxModel GetDataError: TBResultCode=" + e.m_Result.ToString());
                        // Any result code not matched above counts as a data error.
                        TryGoToStatus(TBPageListBoxModelStatus.GetDataError);
                    }
                    // Unless Status is still ExistCacheData after the transitions above, every
                    // result, START_REQUEST included, raises Connecting to Finished, and the
                    // constructor's handler then hides the progress bar.
                    if (Status != TBPageListBoxModelStatus.ExistCacheData)
                    {
                        //试图去掉背景加载数据界面
                        RiseNetworkStateChangedEvent(new TBNetworkStateChangedEventArgs(TBNetworkState.Connecting, TBNetworkState.Finished));
                    }
                });
            }
        }

        #region ListItemData

        /// <summary>
        /// 获取ListItem的数量
        /// </summary>
        public int ListItemCount
        {
            // Counts only real list items, without the more-info item that Count adds.
            get
            {
                return cache.Count;
            }
        }




        /// <summary>
        /// Empties the list and sets InitWithoutItems directly, without the status manager's
        /// transition check.
        /// </summary>
        public void ResetData()
        {
            this.Clear();
            Status = TBPageListBoxModelStatus.InitWithoutItems;
        }
        #endregion

        #region  TBPageListBoxStatus

        /// <summary>
        /// Raised through the UI dispatcher with the old and new status after each real change.
        /// </summary>
        public event EventHandler<TBPageListBoxModelStatusChangedEventArgs> TBPageListBoxModelStatusChanged;

        public TBPageListBoxModelStatus Status
        {
            get
            {
                return status;
            }
            // Assigning the current value does nothing. The args record the old status before the
            // field changes, and the more-info text updates at once. Subscribers are notified
            // later through the dispatcher, so Status may have changed again by the time they run.
            private set
            {
                if (value != status)
                {
                    TBLog.WriteLine("TBPageListBox status changed from:  " + status.ToString() + "  to:  " + value.ToString());
                    TBPageListBoxModelStatusChangedEventArgs statusArgs = new TBPageListBoxModelStatusChangedEventArgs(status, value);
                    status = value;
                    // Reading MoreInfoItem here creates it on the first status change if it does
                    // not exist yet.
                    MoreInfoItem.MoreInfo = GetMoreInfoString(status);  //更新moreinfo的字符串显示
                    Deployment.Current.Dispatcher.BeginInvoke
                        (
                            () =>
                            {
                                if (TBPageListBoxModelStatusChanged != null)//当调用 TBPageListBoxModelStatusChanged时会将Page中的界面元素的 MoreInfoBar相应的设置
                                {
                                    TBPageListBoxModelStatusChanged(this, statusArgs);
                                }
                            }
                        );
                }
            }
        }
        private TBPageListBoxModelStatus status;

        #endregion

        #region PageSize
        /// <summary>
        /// Maximum number of source items requested per fetch and placed per AddListItemData call;
        /// a value of 0 or less throws.
        /// </summary>
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            internal set
            {
                if (value > 0)
                {
                    pageSize = value;
                }
                else
                {
                    throw new Exception("TBPageListBoxModel PageSize value <= 0");
                }
            }
        }
        #endregion

        /// <summary>
        /// Moves to WaitToFetchMore if the delegate agrees and the status manager accepts the
        /// transition; it does not start a fetch itself.
        /// </summary>
        internal void SetNeedToFetchMore()
        {
            if (Delegate != null)
            {
                if (!Delegate.TBPageListBoxModel_ShouldNeedToFectchMore())
                {
                    return;
                }
            }

            if (dataModel != null)
            {
                if (TryGoToStatus(TBPageListBoxModelStatus.WaitToFetchMore) == true)
                {
                    Status = TBPageListBoxModelStatus.WaitToFetchMore; //放在加载之前设置status，就可以及时更新加载web页的状态显示
                }
            }
        }

        /// <summary>
        /// 获取第一批数据,第一次添加Items也在该方法中响应回调事件
        /// </summary>
        public void FirstFetchData()
        {
            if (Delegate != null)
            {
                if (!Delegate.TBPageListBoxModel_ShouldFirstFetchData())
                {
                    return;
                }
            }
            if (dataModel != null)
            {
                // The result code decides what happens next. REQUEST_NOW clears the list, moves to
                // FetchingData and shows the progress bar. CACHE_EXIST clears the list and moves
                // to ExistCacheData, and the cached data then arrives through the result callback.
                // REQUEST_ALREADY changes nothing and waits for the callback, and any other code
                // is ignored. Because ResetData sets InitWithoutItems first, each transition is
                // checked from that status.
                TbResultCode result = dataModel.FetchData(pageSize, null);
                if (result == TbResultCode.TB_RESULT_REQUEST_NOW)
                {
                    TBLog.WriteLine("TBPageListBox.FirstFetchData:  send request successed!");
                    //清空数据
                    ResetData();
                    //状态从初始化状态到 等待获取数据状态
                    TryGoToStatus(TBPageListBoxModelStatus.FetchingData);
                    //试图显示背景加载数据界面
                    RiseNetworkStateChangedEvent(new TBNetworkStateChangedEventArgs(TBNetworkState.Finished, TBNetworkState.Connecting));
                }
                else if (result == TbResultCode.TB_RESULT_CACHE_EXIST)
                {
                    TBLog.WriteLine("TBPageListBox.FirstFetchData:  already exist cache!");
                    //清空数据，后续通过响应回调方法来显示数据
                    ResetData();
                    TryGoToStatus(TBPageListBoxModelStatus.ExistCacheData);
                }
                else if (result == TbResultCode.TB_RESULT_REQUEST_ALREADY)     //用于某些特殊的时序优化
                {
                    TBLog.WriteLine("TBPageListBox.FirstFetchData:  do nothing ! request already sended, just wait for the callback.");
                }
            }
        }
        /// <summary>
        /// 刷新数据
        /// <para>要注意，实现该方法之后，只有调用该方法是服务器发回数据才会添加下来的数据</para>
        /// 只有执行下拉刷新操作才会使用到
        /// </summary>
        public override void RefreshData()
        {
            if (Delegate != null)
            {
                if (!Delegate.TBPageListBoxModel_ShouldRefreshData())
                {
                    return;
                }
            }
            if (dataModel != null)
            {
                TBLog.WriteLine("TBPageListBox.RefreshData");
                //清空数据
                ResetData();
                //试图显示背景加载数据界面
                RiseNetworkStateChangedEvent(new TBNetworkStateChangedEventArgs(TBNetworkState.Finished, TBNetworkState.Connecting));
                // The list is cleared and the progress bar shown before the refresh request is
                // sent, and the status then moves to FetchingData from InitWithoutItems.
                dataModel.RefreshData(pageSize, null);
                TryGoToStatus(TBPageListBoxModelStatus.FetchingData);
            }
        }

        /// <summary>
        /// Returns false only when the delegate cancels or no data model is set. It returns true
        /// otherwise, even when the status manager refuses FetchingData and nothing is fetched.
        /// </summary>
        public bool FetchMore()
        {
            if (Delegate != null)
            {
                if (!Delegate.TBPageListBoxModel_ShouldFetchMore())  //Delegate中的界面进行第一次实例化，不会在FirstFieldch之前
                {
                    return false;
                }
            }
            if (dataModel != null)
            {
                if (TryGoToStatus(TBPageListBoxModelStatus.FetchingData))
                {
                    // An empty list falls back to FirstFetchData, so a load-more on an empty list
                    // still triggers a first fetch and its callback.
                    if (ListItemCount == 0)
                    {
                        TBLog.WriteLine("TBPageListBox.FetchMore if there's not item,so first fetch data");
                        FirstFetchData();
                    }
                    else
                    {
                        TBLog.WriteLine("TBPageListBox.FetchMore");
                        dataModel.FetchMore(null);   //dataModel只保证第一次数据的多次调用，但是如果ResetData只会响应一次回调，需要调用AddListItemData()来在空数据中添加多余的数据
                        //试图显示背景加载数据界面
                        RiseNetworkStateChangedEvent(new TBNetworkStateChangedEventArgs(TBNetworkState.Finished, TBNetworkState.Connecting));
                    }
                }
                //注意要保证当Listbox Item数量为0时加载更多也会相应回调
                return true;
            }
            return false;

        }

        /// <summary>
        /// The base version adds one list item per source item. It takes up to PageSize items after
        /// totalItemsCount, creates each one with its source index, fills it through
        /// InitListItemData, and then picks the next status. For example, 30 source items, 24
        /// placed and PageSize 12 give addCount 6 and indexes 24 to 29, followed by NoMoreData if
        /// the model has nothing more.
        /// </summary>
        public virtual void AddListItemData()  //创建页面的方法，Overriden by the subclass
        {
            //添加数据之前先判断是否有权限添加数据
            if (Delegate != null)
            {
                if (!Delegate.TBPageListBoxModel_ShouldAddListItems())
                {
                    return;
                }
            }
            if (dataModel != null)//表明已经成功的设置了dataModel
            {
                if (TryGoToStatus(TBPageListBoxModelStatus.AddingListItems))
                {
                    List<object> dataList = dataModel.GetSourceList();
                    if (dataList == null)
                    {
                        //这种情况应该不会发生，因为H5总是获取该页面需要的数据并发回，如果出现null的情况，就应该是H5的bug
                        TryGoToStatus(TBPageListBoxModelStatus.NoData);
                        return;
                    }
                    int addCount = dataList.Count - totalItemsCount;
                    addCount = addCount > PageSize ? PageSize : addCount;
                    // A source list with fewer items than are already placed is treated as an
                    // error and throws.
                    if (addCount < 0)
                    {
                        throw new Exception("TBPageListBoxModel AddListItemData() addCount < 0");
                    }
                    int end = totalItemsCount + addCount;
                    for (int i = totalItemsCount; i < end; i++)
                    {
                        TBListItemData data = CreateListItemData(i);
                        if (data == null)
                        {
                            throw new Exception("TBPageListBoxModel CreateListItemData data = null");
                        }
                        TBPageListItemData pageData = data as TBPageListItemData;
                        if (pageData == null)
                        {
                            throw new Exception("TBPageListBoxModel CreateListItemData data is not kind of TBGridPageListItemData");
                        }
                        // totalItemsCount advances as each item is read, so after the loop it
                        // equals end.
                        InitListItemData(data, dataList[totalItemsCount++]);
                        this.Add(pageData);
                    }

                    //判断是否还有数据，更新状态
                    if (dataModel.HasMoreData())
                    {
                        TryGoToStatus(TBPageListBoxModelStatus.FinishedAddListItems);
                    }
                    else //数据取完了
                    {
                        if (totalItemsCount < dataList.Count)//数量还没有取完
                        {
                            TryGoToStatus(TBPageListBoxModelStatus.FinishedAddListItems);
                        }
                        else
                        {
                            TryGoToStatus(TBPageListBoxModelStatus.NoMoreData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every checked transition goes through here: the status manager decides whether the move
        /// from the current status is allowed. On success, Status is set, which updates the
        /// more-info text and queues the change event. Returns whether the move happened.
        /// </summary>
        public bool TryGoToStatus(TBPageListBoxModelStatus status)
        {
            if (TBPageListBoxModelStatusManager.TryTransitionStatus(Status, status))
            {
                Status = status;
                return true;
            }
            return false;
        }
    }
}
