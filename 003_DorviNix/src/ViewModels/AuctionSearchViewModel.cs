/*
 * Drives an auction search page that switches between an input state, which shows suggestions and
 * history, and a results state with pivot tabs for popularity (0), volume (1) and price (2); the
 * price tab holds an ascending and a descending list. Commands set the keyword and call
 * ResetDoSearchData, which clears all four lists and calls DoSearch. DoSearch records the keyword,
 * shows the results state and starts the request for the current tab only, while DataBind
 * configures and fetches the list that matches each request name. Every request shares the
 * keyword, the category id and the filter parameter. The filter comes back from AuctionFilterView
 * on Back navigation, and the category arrives with a New navigation. Save and Restore keep the
 * keyword, both parameters and the tab index across tombstoning.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using LanroVik;
using LanroVik.Core;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using DorviNix.MisaTo.MoControls.ViewContorls;

namespace DorviNix.ViewModels
{
    public class AuctionSearchViewModel : TMViewModelBase
    {
        /// <summary>
        /// Visual state names passed to TryToGoVisualState; DoSearchSuggestionCommand compares
        /// CurrentVisualStateName with the pivot state to ignore typing while results are showing.
        /// </summary>
        private const string state_display_search_pivot = "DisplaySearchPivot";
        private const string state_display_search_input = "DisplaySearchInput";

        /// <summary>
        /// Each result ordering has its own list model; ResetDoSearchData clears it and DataBind
        /// fills it under its own request name.
        /// </summary>
        private AuctionSearhPopularityListModel auctionSearhPopularityListModelCollection
            = new AuctionSearhPopularityListModel();

        public AuctionSearhPopularityListModel AuctionSearhPopularityListModelCollection
        {
            get { return auctionSearhPopularityListModelCollection; }
            set
            {
                if (auctionSearhPopularityListModelCollection != value)
                {
                    auctionSearhPopularityListModelCollection = value;
                    RaisePropertyChanged("AuctionSearhPopularityListModelCollection");
                }
            }
        }

        private AuctionSearhPriceAscListModel auctionSearhPriceAscListModelCollection
            = new AuctionSearhPriceAscListModel();

        public AuctionSearhPriceAscListModel AuctionSearhPriceAscListModelCollection
        {
            get { return auctionSearhPriceAscListModelCollection; }
            set
            {
                if (auctionSearhPriceAscListModelCollection != value)
                {
                    auctionSearhPriceAscListModelCollection = value;
                    RaisePropertyChanged("AuctionSearhPriceAscListModelCollection");
                }
            }
        }


        private AuctionSearhPriceDescListModel auctionSearhPriceDescListModelCollection
          = new AuctionSearhPriceDescListModel();

        public AuctionSearhPriceDescListModel AuctionSearhPriceDescListModelCollection
        {
            get { return auctionSearhPriceDescListModelCollection; }
            set
            {
                if (auctionSearhPriceDescListModelCollection != value)
                {
                    auctionSearhPriceDescListModelCollection = value;
                    RaisePropertyChanged("AuctionSearhPriceDescListModelCollection");
                }
            }
        }

        private AuctionSearhVolumeListModel auctionSearhVolumeListModelCollection = new AuctionSearhVolumeListModel();

        public AuctionSearhVolumeListModel AuctionSearhVolumeListModelCollection
        {
            get { return auctionSearhVolumeListModelCollection; }
            set
            {
                if (auctionSearhVolumeListModelCollection != value)
                {
                    auctionSearhVolumeListModelCollection = value;
                    RaisePropertyChanged("AuctionSearhVolumeListModelCollection");
                }
            }
        }

        /// <summary>
        /// Starts true, and in this class only the IsExsitsAuctionSearchHistory getter writes it,
        /// so reading that property is what updates it.
        /// </summary>
        private bool _isLostFocus = true;

        public bool IsLostFocus
        {
            get
            {
                return _isLostFocus;
            }
            set
            {
                if (_isLostFocus != value)
                {
                    _isLostFocus = value;
                    RaisePropertyChanged("IsLostFocus");
                }
            }
        }
        /// <summary>
        /// Reading this property changes IsLostFocus as a side effect. It returns false when a
        /// category parameter is present, true when the history has entries, and false otherwise.
        /// IsLostFocus ends false only when there is no category, the history is empty and the page
        /// was not tombstoned. Example: a first visit with empty history and no category returns
        /// false and sets IsLostFocus false; the same case after tombstoning returns false but sets
        /// IsLostFocus true.
        /// </summary>
        public bool IsExsitsAuctionSearchHistory
        {
            get
            {
                if (Params_CategoryToSearch_View != null)
                {
                    IsLostFocus = true;
                    return false;
                }
                if (AuctionSearchHistoryModel.SearchHistoryList.Count > 0)
                {
                    IsLostFocus = true;
                    return true;
                }

                if (Params_CategoryToSearch_View != null
                    || IsTombstone)
                {
                    IsLostFocus = true;
                }
                else
                {
                    IsLostFocus = false;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns AuctionSearchHistoryModel.SearchHistoryList directly instead of keeping a list
        /// of its own, so the view binds to the shared history.
        /// </summary>
        public ObservableCollection<string> AuctionSearchHistoryModelCollection
        {
            get
            {
                return AuctionSearchHistoryModel.SearchHistoryList;
            }
        }


        private AuctionSearchSuggestionModel tmAuctionSearchSuggestionModel
            = new AuctionSearchSuggestionModel();

        public AuctionSearchSuggestionModel TMAuctionSearchSuggestionModel
        {
            get { return tmAuctionSearchSuggestionModel; }
            set
            {
                if (tmAuctionSearchSuggestionModel != value)
                {
                    tmAuctionSearchSuggestionModel = value;
                    RaisePropertyChanged("TMAuctionSearchSuggestionModel");
                }
            }
        }

        #region Property for two-way binding
        /// <summary>
        /// Backing field for InputSearchKey. Requests read this field directly, and
        /// InsertToHistoryRecord and the suggestion command call Trim on it, so it must not be
        /// null; it starts as an empty string.
        /// </summary>
        public string _input_searchKey = "";
        public string InputSearchKey
        {
            get
            {
                return _input_searchKey;
            }

            set
            {
                if (_input_searchKey != value)
                {
                    _input_searchKey = value;
                    RaisePropertyChanged("InputSearchKey");
                }
            }
        }

        public string _cate_name = "商品搜索";
        public string CateName
        {
            get
            {
                return _cate_name;
            }

            set
            {
                if (_cate_name != value)
                {
                    _cate_name = value;
                    RaisePropertyChanged("CateName");
                }
            }
        }

        /// <summary>
        /// Category id passed with the keyword to every result list's SetParams; in this class only
        /// OnInitializedFinished sets it, taking it from the category parameter.
        /// </summary>
        public string _cateId = "";

        public string _search_hint = "";
        public string SearchHint
        {
            get
            {
                return _search_hint;
            }

            set
            {
                if (_search_hint != value)
                {
                    _search_hint = value;
                    RaisePropertyChanged("SearchHint");
                }
            }
        }

        /// <summary>
        /// _prePivotSelectedIndex holds the tab that was selected before the last change.
        /// DoPriceAscOrDescTapCommand reads it to tell a tab switch apart from a tap on the price
        /// tab that is already selected.
        /// </summary>
        private int _pivotSelectedIndex;
        private int _prePivotSelectedIndex;
        public int PivotSelectedIndex
        {
            get
            {
                return _pivotSelectedIndex;
            }

            // Raises no PropertyChanged. A real change reruns DoSearch for the new tab and then
            // calls ChangeIconVisibility; this order matters because on the price tab the icons
            // must follow the order that DoSearch has just resolved. Example: moving from tab 0 to
            // tab 2 stores 0 as the previous index, fetches the price list and shows the matching
            // arrow.
            set
            {
                if (_pivotSelectedIndex != value)
                {
                    _prePivotSelectedIndex = _pivotSelectedIndex;
                    _pivotSelectedIndex = value;
                    DoSearch();
                    ChangeIconVisibility();
                }

                // Logged on every set, including a value equal to the current one.
                TBLog.WriteLine("auctionsearchViewModel: pivot selectedIndex = " + value);
            }
        }

        /// <summary>
        /// _prePriceOrder keeps the order that was in effect before the last change and starts at
        /// DESC. RunPriceListMehtod restores it when it finds UnKown, so returning to the price tab
        /// reopens the direction last used there.
        /// </summary>
        private PriceOrder _tmPriceOrder;
        private PriceOrder _prePriceOrder = PriceOrder.DESC;

        public PriceOrder TMPriceOrder
        {
            get
            {
                return _tmPriceOrder;
            }

            // Notifies the two derived properties, PriceOrderImage and IsVisibleDescListBox,
            // instead of TMPriceOrder itself.
            set
            {
                if (_tmPriceOrder != value)
                {
                    _prePriceOrder = _tmPriceOrder;
                    _tmPriceOrder = value;
                    RaisePropertyChanged("PriceOrderImage");
                    RaisePropertyChanged("IsVisibleDescListBox");
                }
            }
        }

        /// <summary>
        /// Maps the order to the price icon: ASC gives Price_2, DESC gives Price_1, and UnKown or
        /// any other value gives Price_0.
        /// </summary>
        public string PriceOrderImage
        {
            get
            {
                switch (_tmPriceOrder)
                {
                    case PriceOrder.ASC:
                        return "/MisaTo/Images/SearchView/Price_2.png";
                    case PriceOrder.DESC:
                        return "/MisaTo/Images/SearchView/Price_1.png";
                    default:
                        return "/MisaTo/Images/SearchView/Price_0.png";
                }
            }
        }

        /// <summary>
        /// Only ASC hides the descending list box; DESC, UnKown and any other value keep it
        /// visible, so the price tab shows the descending list until the order becomes ascending.
        /// </summary>
        public bool IsVisibleDescListBox
        {
            get
            {
                switch (_tmPriceOrder)
                {
                    case PriceOrder.UnKown:
                        return true;
                    case PriceOrder.ASC:
                        return false;
                    case PriceOrder.DESC:
                        return true;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// DescVisibility and AscVisibility control the two arrow icons, both start collapsed, and
        /// in this class only ChangeIconVisibility writes them.
        /// </summary>
        private Visibility descVisibility = Visibility.Collapsed;

        public Visibility DescVisibility
        {
            get
            {
                return this.descVisibility;
            }

            set
            {
                if (descVisibility != value)
                {
                    this.descVisibility = value;
                    RaisePropertyChanged("DescVisibility");
                }
            }
        }

        private Visibility ascVisibility = Visibility.Collapsed;

        public Visibility AscVisibility
        {
            get
            {
                return ascVisibility;
            }

            set
            {
                if (ascVisibility != value)
                {
                    ascVisibility = value;
                    RaisePropertyChanged("AscVisibility");
                }
            }
        }

        /// <summary>
        /// Filter settings exchanged with AuctionFilterView: DoGoToFilterViewCommand sends them,
        /// OnNavigatedTo takes them back on Back navigation, and every list receives them through
        /// SetAuctionFilterItemData.
        /// </summary>
        public SearchAndFilterViewTwoWayParam Params_TwoWay_SearchAndFilter_View
        {
            get;
            set;
        }

        /// <summary>
        /// Set by a New navigation or by Restore. When present, OnInitializedFinished searches
        /// within that category and IsExsitsAuctionSearchHistory returns false.
        /// </summary>
        public CategoryToSearchViewParam Params_CategoryToSearch_View
        {
            get;
            set;
        }

        #endregion
        public IActionCommand<object> DoSearchCommand { get; private set; }
        public IActionCommand<object> DoGoToFilterViewCommand { get; private set; }
        public IActionCommand<object> DoSearchSuggestionCommand { get; private set; }
        public IActionCommand<object> DoDisplaySearchInputCommand { get; private set; }
        public IActionCommand<object> DoSelectedSearchSuggestionCommand { get; private set; }
        public IActionCommand<object> DoClearSearchRecordHistoryCommand
        {
            get;
            private set;
        }

        public IActionCommand<object> DoSelectedSearchRecordHistoryCommand { get; private set; }

        public IActionCommand<object> DoPriceAscOrDescTapCommand { get; private set; }

        public IActionCommand<object> DoSelectedAuctionSearchItemCommand { get; private set; }

        public AuctionSearchViewModel()
        {
            DoSearchCommand = new ActionCommand<object>(
                    o =>
                    {
                        TBLog.WriteLine(this.ToString() + "-------------->DoSearchCommand ");

                        // Only a null or empty key is refused with a toast. A key of spaces passes
                        // and is searched, although InsertToHistoryRecord then skips recording it.
                        if (string.IsNullOrEmpty(this.InputSearchKey))
                        {
                            Dialog.ShowMessageToast("请输入搜索关键字！");
                            return;
                        }

                        ResetDoSearchData();
                    }
                    );

            DoGoToFilterViewCommand = new ActionCommand<object>(
                o =>
                {
                    Dictionary<string, object> para = new Dictionary<string, object>();
                    // This key must match the one OnNavigatedTo looks for when the filter page
                    // returns, because that is how the edited filter comes back.
                    para.Add("param_twoway_search_and_filter_view", this.Params_TwoWay_SearchAndFilter_View);
                    TryGoToTargetPage("AuctionFilterView", para);
                }
                );

            // Typing leaves the results: the suggestions and the history show again.
            this.DoDisplaySearchInputCommand = new ActionCommand<object>(o => TryToGoVisualState(state_display_search_input));

            this.DoSearchSuggestionCommand = new ActionCommand<object>(
                o =>
                {
                    // Typing while results are shown fetches no suggestions, and a key that trims
                    // to empty sends no request.
                    if (this.CurrentVisualStateName == state_display_search_pivot)
                    {
                        return;
                    }

                    if (!string.IsNullOrEmpty(_input_searchKey.Trim()))
                    {
                        // Handled by the SEARCH_SUGGESSTION_REQ case in DataBind, which sends
                        // InputSearchKey to the suggestion model.
                        RunMethod("SEARCH_SUGGESSTION_REQ", true, false, true, false);
                    }
                }
                );

            this.DoSelectedSearchSuggestionCommand = new ActionCommand<object>(
                o =>
                {
                    // Arguments of any other type are ignored. A chosen suggestion becomes the
                    // keyword and starts a full reset search, like the search command but without
                    // its empty-key check.
                    if (o != null && o is SelectedSearchSuggestionEventArgs)
                    {
                        SelectedSearchSuggestionEventArgs suggestionArgs = o as SelectedSearchSuggestionEventArgs;
                        this.InputSearchKey = suggestionArgs.Keyword;

                        ResetDoSearchData();
                    }
                }
                );

            this.DoClearSearchRecordHistoryCommand = new ActionCommand<object>(
                 o =>
                 {
                     // Empties the shared history, so the next read of
                     // IsExsitsAuctionSearchHistory returns false.
                     this.AuctionSearchHistoryModelCollection.Clear();
                     AuctionSearchHistoryModel.SearchHistoryList.Clear();
                 }
                 );

            this.DoSelectedSearchRecordHistoryCommand = new ActionCommand<object>(o =>
            {
                // A tapped history entry becomes the keyword and goes through ResetDoSearchData,
                // whose DoSearch passes it to InsertToHistoryRecord again.
                if (o != null && o is SelectedSearchRecordHistoryEventArgs)
                {
                    var item = o as SelectedSearchRecordHistoryEventArgs;
                    this.InputSearchKey = item.Keyword;
                    ResetDoSearchData();
                }
            });


            DoPriceAscOrDescTapCommand = new ActionCommand<object>(o =>
            {
                // If the pivot has moved since the last tap, this tap only brings
                // _prePivotSelectedIndex up to date and flips nothing. Example: after going from
                // tab 1 to tab 2, previous is 1 and current is 2; the first tap sets previous to 2
                // and returns, and the next tap reaches RunPriceListMehtod(true).
                if (_prePivotSelectedIndex != _pivotSelectedIndex)
                {
                    _prePivotSelectedIndex = _pivotSelectedIndex;
                    return;
                }
                // RunPriceListMehtod returns at once when the current tab is not the price tab, so
                // a tap there only refreshes the icons.
                RunPriceListMehtod(true);
                ChangeIconVisibility();
            });

            DoSelectedAuctionSearchItemCommand = new ActionCommand<object>(o =>
            {
                // Opens the detail page with the chosen auction id under params_auctionId; other
                // argument types are ignored.
                if (o != null && o is SelectedSearchAuctionEventArgs)
                {
                    var auctionArgs = o as SelectedSearchAuctionEventArgs;
                    Dictionary<string, object> para = new Dictionary<string, object>();
                    para.Add("params_auctionId", auctionArgs.AuctionId);
                    TryGoToTargetPage("AuctionDetailView", para);
                }
            });

        }

        /// <summary>
        /// A keyword that is empty after trimming is not recorded; any other keyword is passed on
        /// untrimmed.
        /// </summary>
        private void InsertToHistoryRecord(string keyword)
        {
            if (!string.IsNullOrEmpty(keyword.Trim()))
            {
                AuctionSearchHistoryModel.InsertKeywordToSearchHistoryList(keyword);
            }
        }

        /// <summary>
        /// Called whenever the keyword or filter changes. All four lists are cleared, not only the
        /// visible one, so a tab selected later does not show results from the earlier search. All
        /// four request names go to TryToChangeMethodEntityRunMethodStatusToStarted before DoSearch
        /// fetches the current tab.
        /// </summary>
        private void ResetDoSearchData()
        {
            this.AuctionSearhPopularityListModelCollection.Clear();

            this.AuctionSearhPriceAscListModelCollection.Clear();

            this.AuctionSearhPriceDescListModelCollection.Clear();

            this.AuctionSearhVolumeListModelCollection.Clear();

            TryToChangeMethodEntityRunMethodStatusToStarted("SEARCH_VOLUME_REQ");
            TryToChangeMethodEntityRunMethodStatusToStarted("SEARCH_POPULARITY_REQ");
            TryToChangeMethodEntityRunMethodStatusToStarted("SEARCH_PRICEASC_REQ");
            TryToChangeMethodEntityRunMethodStatusToStarted("SEARCH_PRICEDESC_REQ");

            DoSearch();
        }

        /// <summary>
        /// Runs on every search and every tab change. It records the keyword, shows the results
        /// state and requests the current tab only: tab 0 uses SEARCH_POPULARITY_REQ, tab 1 uses
        /// SEARCH_VOLUME_REQ, tab 2 fetches the price list in its current direction, and any other
        /// index requests nothing.
        /// </summary>
        private void DoSearch()
        {
            this.InsertToHistoryRecord(_input_searchKey);
            TryToGoVisualState(state_display_search_pivot);
            // Off the price tab the order becomes UnKown. The setter moves the previous order into
            // _prePriceOrder, and RunPriceListMehtod restores it when the price tab is shown
            // again.
            if (PivotSelectedIndex != 2)
            {
                TMPriceOrder = PriceOrder.UnKown;
            }

            switch (this.PivotSelectedIndex)
            {
                case 0:
                    this.RunMethod("SEARCH_POPULARITY_REQ", false, false, false, false);
                    break;
                case 1:
                    this.RunMethod("SEARCH_VOLUME_REQ", false, false, false, false);
                    break;
                case 2:
                    this.RunPriceListMehtod(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tabs 0 and 1 hide both arrows. On tab 2, ASC shows the ascending arrow while DESC and
        /// UnKown show the descending one; other indexes leave both arrows unchanged.
        /// </summary>
        private void ChangeIconVisibility()
        {
            switch (PivotSelectedIndex)
            {
                case 0:
                case 1:
                    DescVisibility = Visibility.Collapsed;
                    AscVisibility = Visibility.Collapsed;
                    break;
                case 2:
                    switch (TMPriceOrder)
                    {
                        case PriceOrder.UnKown:
                            DescVisibility = Visibility.Visible;
                            AscVisibility = Visibility.Collapsed;
                            break;
                        case PriceOrder.ASC:
                            DescVisibility = Visibility.Collapsed;
                            AscVisibility = Visibility.Visible;
                            break;
                        case PriceOrder.DESC:
                            DescVisibility = Visibility.Visible;
                            AscVisibility = Visibility.Collapsed;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// With a category parameter, the page takes its id and name, shows a hint naming the
        /// category and searches at once; without one, it shows the general search hint. A
        /// tombstoned page also calls DoSearch, using the keyword, parameters and tab that Restore
        /// set back.
        /// </summary>
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            if (Params_CategoryToSearch_View != null)
            {
                if (Params_CategoryToSearch_View != null)
                {
                    _cateId = Params_CategoryToSearch_View.CateId;
                    CateName = Params_CategoryToSearch_View.CateName;
                    SearchHint = string.Format("继续在 {0} 分类下搜索", Params_CategoryToSearch_View.CateName);
                    DoSearch();
                }
            }
            else
            {
                SearchHint = "搜索 星购 商品";
            }

            if (IsTombstone)
            {
                DoSearch();
            }
        }


        /// <summary>
        /// Configures and starts the list model for one request name. Each result case removes and
        /// then adds the completion handler, so it stays attached once however often the request
        /// runs. It sets the keyword, category id and filter before FirstFetchData, then adds a
        /// handler that toasts the total count when the first fetch is done. Names without a case
        /// do nothing.
        /// </summary>
        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "SEARCH_POPULARITY_REQ":
                    this.AuctionSearhPopularityListModelCollection.OnRequestCompletedResultStatued -= this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhPopularityListModelCollection.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhPopularityListModelCollection.SetParams(this._input_searchKey, this._cateId)
                                                                  .SetAuctionFilterItemData(this.Params_TwoWay_SearchAndFilter_View)
                                                                  .FirstFetchData();
                    this.AuctionSearhPopularityListModelCollection.OnFirstFetchingDataDone += (s, e) =>
                    {
                        var count = this.AuctionSearhPopularityListModelCollection.GetTotalItemsCount();
                        Dialog.ShowMessageToast(string.Format("共搜索到{0}条结果", count));
                    };

                    break;
                case "SEARCH_PRICEASC_REQ":
                    this.AuctionSearhPriceAscListModelCollection.OnRequestCompletedResultStatued -= this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhPriceAscListModelCollection.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhPriceAscListModelCollection.SetParams(this._input_searchKey, this._cateId)
                                                                  .SetAuctionFilterItemData(this.Params_TwoWay_SearchAndFilter_View)
                                                                  .FirstFetchData();
                    this.AuctionSearhPriceAscListModelCollection.OnFirstFetchingDataDone += (s, e) =>
                    {
                        var count = this.AuctionSearhPriceAscListModelCollection.GetTotalItemsCount();
                        Dialog.ShowMessageToast(string.Format("共搜索到{0}条结果", count));
                    };

                    break;
                case "SEARCH_PRICEDESC_REQ":
                    this.AuctionSearhPriceDescListModelCollection.OnRequestCompletedResultStatued -= this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhPriceDescListModelCollection.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhPriceDescListModelCollection.SetParams(this._input_searchKey, this._cateId)
                                                                  .SetAuctionFilterItemData(this.Params_TwoWay_SearchAndFilter_View)
                                                                  .FirstFetchData();
                    this.AuctionSearhPriceDescListModelCollection.OnFirstFetchingDataDone += (s, e) =>
                    {
                        var count = this.AuctionSearhPriceDescListModelCollection.GetTotalItemsCount();
                        Dialog.ShowMessageToast(string.Format("共搜索到{0}条结果", count));
                    };

                    break;
                case "SEARCH_VOLUME_REQ":
                    this.AuctionSearhVolumeListModelCollection.OnRequestCompletedResultStatued -= this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhVolumeListModelCollection.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                    this.AuctionSearhVolumeListModelCollection.SetParams(this._input_searchKey, this._cateId)
                                                                  .SetAuctionFilterItemData(this.Params_TwoWay_SearchAndFilter_View)
                                                                  .FirstFetchData();
                    this.AuctionSearhVolumeListModelCollection.OnFirstFetchingDataDone += (s, e) =>
                    {
                        var count = this.AuctionSearhVolumeListModelCollection.GetTotalItemsCount();
                        Dialog.ShowMessageToast(string.Format("共搜索到{0}条结果", count));
                    };
                    break;
                case "SEARCH_SUGGESSTION_REQ":
                    this.TMAuctionSearchSuggestionModel.OnRequestCompletedResultStatued -= this.itemModel_OnRequestCompletedResultStatued;
                    this.TMAuctionSearchSuggestionModel.OnRequestCompletedResultStatued += this.itemModel_OnRequestCompletedResultStatued;
                    this.TMAuctionSearchSuggestionModel.FetchData(
                             this.InputSearchKey
                             );
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fetches only when the price tab is current. With isTap false it refetches the current
        /// direction; with isTap true it requests the opposite list and then sets TMPriceOrder to
        /// that direction. Example: with DESC, a tap sends SEARCH_PRICEASC_REQ and sets ASC, and
        /// the next tap sends SEARCH_PRICEDESC_REQ and sets DESC.
        /// </summary>
        public void RunPriceListMehtod(bool isTap)
        {
            if (_pivotSelectedIndex != 2)
            {
                return;
            }
            switch (TMPriceOrder)
            {
                case PriceOrder.ASC:
                    if (isTap)
                    {
                        RunMethod("SEARCH_PRICEDESC_REQ", false, false, false, false);
                        TMPriceOrder = PriceOrder.DESC;
                    }
                    else
                    {
                        RunMethod("SEARCH_PRICEASC_REQ", false, false, false, false);
                    }
                    break;
                case PriceOrder.DESC:
                    if (isTap)
                    {
                        RunMethod("SEARCH_PRICEASC_REQ", false, false, false, false);
                        TMPriceOrder = PriceOrder.ASC;
                    }
                    else
                    {
                        RunMethod("SEARCH_PRICEDESC_REQ", false, false, false, false);
                    }
                    break;
                // UnKown is first replaced by the order saved in _prePriceOrder, and the method
                // then runs again with the same isTap so that it takes the ASC or DESC branch.
                case PriceOrder.UnKown:
                    TMPriceOrder = _prePriceOrder;
                    RunPriceListMehtod(isTap);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A Back navigation carrying the filter key adopts the returned filter and reruns the
        /// whole search. A New navigation carrying the category key only stores the parameter,
        /// which OnInitializedFinished uses.
        /// </summary>
        public override void OnNavigatedTo(TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);

            if (context != null)
            {
                //从搜索过滤视图跳转进来
                if (context.NavigationMode == System.Windows.Navigation.NavigationMode.Back)
                {
                    if (context.Parameters != null && context.Parameters != null)
                    {
                        var dict = context.Parameters;
                        if (dict.ContainsKey("param_twoway_search_and_filter_view"))
                        {
                            this.Params_TwoWay_SearchAndFilter_View = dict["param_twoway_search_and_filter_view"] as SearchAndFilterViewTwoWayParam;
                            // Removing the key means a later Back navigation with the same
                            // dictionary does not repeat the reset search.
                            dict.Remove("param_twoway_search_and_filter_view");
                            ResetDoSearchData();
                        }
                    }
                }
                    //从分类视图跳转来
                else if (context.NavigationMode == System.Windows.Navigation.NavigationMode.New)
                {
                    if (context.Parameters != null && context.Parameters != null)
                    {
                        var dict = context.Parameters;
                        if (dict.ContainsKey("param_category_to_search_view"))
                        {
                            Params_CategoryToSearch_View = dict["param_category_to_search_view"] as CategoryToSearchViewParam;
                        }
                    }
                }
            }
        }

        protected override void GetDataCompleted(string method)
        {

        }



        #region mesistance
        /// <summary>
        /// Reads the values back under the keys that Save wrote, with the tab index defaulting to
        /// 0. Assigning PivotSelectedIndex goes through its setter, so a restored tab that differs
        /// from the current one triggers DoSearch immediately.
        /// </summary>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            if (pageState != null)
            {
                this.InputSearchKey = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_keyword");
                this.Params_TwoWay_SearchAndFilter_View = TBTombstoneHelper.RestoreClassValue<SearchAndFilterViewTwoWayParam>(pageState, "tombstone_property_params_twoway_search_and_filter_view");
                this.Params_CategoryToSearch_View = TBTombstoneHelper.RestoreClassValue<CategoryToSearchViewParam>(pageState, "tombstone_property_params_category_to_search_view");
                PivotSelectedIndex = TBTombstoneHelper.RestoreStructValue<int>(pageState, "tombstone_contorl_pivot_property_selectedindex", 0);
            }
        }


        /// <summary>
        /// Stores the keyword, both navigation parameters and the tab index under fixed keys; the
        /// price order, the lists and the visual state are not stored here.
        /// </summary>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_keyword", this._input_searchKey);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_category_to_search_view", this.Params_CategoryToSearch_View);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_twoway_search_and_filter_view", this.Params_TwoWay_SearchAndFilter_View);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_contorl_pivot_property_selectedindex", PivotSelectedIndex);
        }
        #endregion
    }
}
