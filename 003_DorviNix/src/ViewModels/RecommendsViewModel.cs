/*
 * Drives a recommendations page that shows one theme at a time from an ordered list of request
 * URLs. The current URL and the list arrive as navigation parameters and survive tombstoning
 * through Save and Restore. DataBind hands the current URL to AllRecommendListModel before
 * fetching. GetDataCompleted then copies the theme title into RecommendsTitle and sets
 * IsScrollToTop. Commands let the view reload the current theme, step to the previous or next URL
 * on a Top or Bottom move, and go back carrying the current URL as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using TMSDK.TmClient;
using System.Collections;
using System.ComponentModel;
using DorviNix.MoControls;

namespace DorviNix.ViewModels
{
    public class RecommendsViewModel : TMViewModelBase
    {
        /// <summary>
        /// Ordered theme URLs used for stepping. The list must be set before a Top or Bottom move,
        /// because the command indexes into it directly.
        /// </summary>
        public List<string> Param_Request_Url_List
        {
            get; set;
        }

        /// <summary>
        /// The current theme is the entry of Param_Request_Url_List that equals this value; theme
        /// stepping depends on that match.
        /// </summary>
        public string Param_Request_Url
        {
            get;
            set;
        }

        private bool _isScrollToTop;

        public bool IsScrollToTop
        {
            get { return _isScrollToTop; }
            // Raises on every assignment, even of the same value. Setting true after each load
            // therefore notifies the view again, although the flag is already true from the
            // previous load.
            set { 
                _isScrollToTop = value;
                RaisePropertyChanged("IsScrollToTop");
            }
        }

        /// <summary>
        /// Kept as one instance; GetDataCompleted updates its Title in place.
        /// </summary>
        private RecommendsTitle commendTitle = new RecommendsTitle();

        public RecommendsTitle CommendTitle
        {
            get
            {
                return commendTitle;
            }
            set
            {
                if (value != commendTitle)
                {
                    commendTitle = value;
                    RaisePropertyChanged("CommendTitle");
                }
            }
        }

        private ObservableCollection<RecommendImage> allImages;

        public ObservableCollection<RecommendImage> AllImages
        {
            get
            {
                return allImages;
            }
            set
            {
                if (value != allImages)
                {
                    allImages = value;
                    RaisePropertyChanged("AllImages");
                }
            }
        }

        private AllRecommendListModel allRecommendListModel = new AllRecommendListModel();
        public AllRecommendListModel AllRecommendListModel
        {
            get { return allRecommendListModel; }
            set
            {
                if (allRecommendListModel != value)
                {
                    allRecommendListModel = value;
                    RaisePropertyChanged("AllRecommendListModel");
                }
            }
        }

        public IActionCommand RefreshActionCommand
        {
            get;
            private set;
        }

        public IActionCommand DoLoadAtherThemeComand { get; private set; }

        public IActionCommand DoKeyPressBackCommand { get; private set; }



        public RecommendsViewModel()
            : base()
        {
            // Empties the current items first, then runs the same request with the same flags as
            // the initial load in OnInitializedFinished.
            RefreshActionCommand = new ActionCommand<object>((o) =>
            {
                this.AllRecommendListModel.RecommendListModelCollection.Clear();
                RunMethod(MOTIED_ALL_RECOMMENDS_METHOD, true, true, true, false);
            });
            // Ignores anything that is not a MoveDirectionEventArgs, including null. Only Top and
            // Bottom act; any other direction does nothing.
            DoLoadAtherThemeComand = new ActionCommand<object>((o) =>
            {
                if (o != null && o is MoveDirectionEventArgs)
                {
                    var moveDirection = o as MoveDirectionEventArgs;
                    switch (moveDirection.Direction)
                    {
                        case DirectionState.Top:
                            #region
                            // Top steps to the previous URL. With list [a, b, c] and current b,
                            // the index is 1, so the URL becomes a and the request runs again.
                            // With current a, the index is 0 and only the first-theme toast
                            // appears. Param_Request_Url must be in the list, because IndexOf
                            // returns -1 otherwise.
                            var index = Param_Request_Url_List.IndexOf(Param_Request_Url);
                            if (index != 0)
                            {
                                Param_Request_Url = Param_Request_Url_List[index - 1];
                                // Theme steps run with different flags from refresh and the
                                // initial load, and the previous items are not cleared first.
                                RunMethod(MOTIED_ALL_RECOMMENDS_METHOD, false, false, false);
                            }
                            else
                            {
                                Dialog.ShowMessageToast("已经是第一个主题了！");
                            }
                            #endregion
                            break;
                        case DirectionState.Bottom:
                            #region 
                            // Bottom steps to the next URL. With current b in [a, b, c], the index
                            // is 1, not 2 (Count - 1), so the URL becomes c. With current c, the
                            // last-theme toast is shown instead.
                            index = Param_Request_Url_List.IndexOf(Param_Request_Url);
                            if (index != Param_Request_Url_List.Count - 1)
                            {
                                Param_Request_Url = Param_Request_Url_List[index + 1];
                                RunMethod(MOTIED_ALL_RECOMMENDS_METHOD, false, false, false);
                            }
                            else {
                                this.Dialog.ShowMessageToast("已经是最后一个主题了！");
                            }
                            #endregion
                            break;
                    }
                }
            });


            // Goes back carrying the current URL under param_recommend_request_url. Whatever
            // handles the back navigation therefore receives the theme that was last shown, not
            // the one first opened.
            DoKeyPressBackCommand = new ActionCommand<object>((o) =>
            {
                var dicInfo = new Dictionary<string, object>();
                //params by self
                dicInfo.Add("param_recommend_request_url", Param_Request_Url);
                NavigationService.GoBackWithParam(dicInfo);

            });

        }

        #region State
        public override void OnNavigatedTo(TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // Only a New navigation reads the parameters. On other modes the values come from
            // memory or from Restore.
            if (context != null && mode == NavigationMode.New)
            {
                if (context.Parameters != null)
                {
                    var dictionary = context.Parameters;
                    if (dictionary.ContainsKey("requestURL"))
                    {
                        Param_Request_Url = dictionary["requestURL"].ToString();
                    }
                    if (dictionary.ContainsKey("param_request_url_list"))
                    {
                        // The as cast yields null when the value is not a List<string>. In that
                        // case the list is left null even though the key was present.
                        Param_Request_Url_List = dictionary["param_request_url_list"]
                            as List<string>;
                    }
                }
            }
        }

        #endregion

        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            // Starts the first load under MOTIED_ALL_RECOMMENDS_METHOD, the key that DataBind and
            // GetDataCompleted switch on.
            RunMethod(MOTIED_ALL_RECOMMENDS_METHOD, true, true, true, false);
        }

        #region 数据请求
        const string MOTIED_ALL_RECOMMENDS_METHOD = "ALL_RECOMMEND_REQ";




        protected override void DataBind(string m)
        {
            switch (m)
            {
                case MOTIED_ALL_RECOMMENDS_METHOD:
                    AllRecommendListModel.SetParam("requestURL", Param_Request_Url);
                    // Unsubscribing before subscribing keeps a single subscription from this view
                    // model, even though this case runs on every refresh and theme step. Without
                    // it, each reload would add one more call to the handler per completion.
                    AllRecommendListModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                    AllRecommendListModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                    AllRecommendListModel.FetchData();
                    break;
            }
        }
        #endregion

        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case MOTIED_ALL_RECOMMENDS_METHOD:
                    // RecommendsTitle ignores null, so a response without a title keeps the
                    // previous theme's title on screen.
                    commendTitle.Title = AllRecommendListModel.title;
                    // Asks the view to scroll to the top after every completed load, including
                    // theme steps.
                    IsScrollToTop = true;
                    break;
            }
        }

        #region tombstone
        /// <summary>
        /// 固化
        /// </summary>
        /// <param name="pageState"></param>
        public override void Save(IDictionary<string, object> pageState)
        {
            // Saves both the URL and the whole list so that theme stepping still works after the
            // page is rebuilt. The keys must match those read in Restore.
            base.Save(pageState);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_requestURL", Param_Request_Url);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_param_request_url_list", Param_Request_Url_List);
        }

        /// <summary>
        /// 重新激活
        /// </summary>
        /// <param name="pageState"></param>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            // Reads back the current URL and the list under the keys Save used. Besides a New
            // navigation's parameters, this is the only place the two values are set.
            Param_Request_Url = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_requestURL");
            Param_Request_Url_List = TBTombstoneHelper.RestoreClassValue<List<string>>(pageState, "tombstone_param_request_url_list");
        }
        #endregion
    }

    /// <summary>
    /// Bindable theme title. Its setter ignores null, so a null value never clears a title that is
    /// already shown.
    /// </summary>
    public class RecommendsTitle : System.ComponentModel.INotifyPropertyChanged
    {
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                // A non-null value is stored and raises PropertyChanged even when it equals the
                // current title.
                if (value != null)
                {
                    title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
