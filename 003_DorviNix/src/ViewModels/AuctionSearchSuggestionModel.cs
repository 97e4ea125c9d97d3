/*
 * Keeps an observable list of search suggestions for a keyword. FetchData hands the keyword to the
 * SearchSuggestionImp registered in the constructor. When RequestCallbackFunc later receives event
 * id 209 with a success code, the collection is emptied and refilled from that object's result
 * list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using LanroVik.ViewModels;
using LanroVik.MVVM;
using com.norvalia.common;
using com.norvalia.communication;
using com.norvalia.belrivia;

namespace DorviNix.ViewModels
{
    public class AuctionSearchSuggestionModel : ItemModelBase
    {
        private SearchSuggestionImp _searchSuggestionImp;

        /// <summary>
        /// Only this one instance is ever exposed, so bindings to the property stay attached while
        /// its contents change.
        /// </summary>
        private ObservableCollection<SearchSuggestionItem> auctionSearchSuggestionCollection = new ObservableCollection<SearchSuggestionItem>();
        public ObservableCollection<SearchSuggestionItem> AuctionSearchSuggestionCollection
        {
            get
            {
                return auctionSearchSuggestionCollection;
            }
        }

        public AuctionSearchSuggestionModel()
        {
            _searchSuggestionImp = new SearchSuggestionImp();
            SetImpPro(_searchSuggestionImp);
        }

        public void FetchData(string keyword)
        {
            _searchSuggestionImp.fetchData(keyword);
        }

        public override void RequestCallbackFunc(int eId, com.norvalia.common.TbResultCode rId)
        {
            switch (eId.ToString())
            {
                // The method name is set for id 209 whatever the result code is.
                case "209":
                    SetMethod("SEARCH_SUGGESSTION_REQ");
                    break;
            }
            if (rId == TbResultCode.RESULT_SUCCESS)
            {
                List<SearchSuggestionItem> list;
                switch (eId.ToString())
                {
                    case "209":
                        // On failure the previous suggestions stay. On success, clearing and then
                        // adding raises a Reset followed by one Add per item.
                        auctionSearchSuggestionCollection.Clear();
                        list = _searchSuggestionImp.getSearchSuggestionList();
                        foreach (SearchSuggestionItem item in list)
                        {
                            auctionSearchSuggestionCollection.Add(item);
                        }
                        break;
                }
            }
        }
    }
}
