/*
 * Paged list model contract: it exposes a status and raises an event when that status changes. It
 * also offers fetch, refresh and add operations, paging settings, and a setter for its page data
 * model.
 */
using System;
using System.Windows.Controls;
using com.norvalia.belrivia;

namespace LanroVik.ViewModels
{
    public interface ITBPageListBoxModel
    {
        TBPageListBoxModelStatus Status { get; }

        event EventHandler<TBPageListBoxModelStatusChangedEventArgs> TBPageListBoxModelStatusChanged;

        /// <summary>
        /// Returns a bool, so an implementation can refuse a requested status.
        /// </summary>
        bool TryGoToStatus(TBPageListBoxModelStatus status);

        void SetNeedToFetchMore();

        void FirstFetchData();

        void RefreshData();

        bool FetchMore();

        void AddListItemData();

        int PageSize { get; set; }

        bool AutoLoadMore { get; set; }

        bool UsingMoreInfoItem { get; set; }

        TBPageListItemData MoreInfoItem { get; set; }

        void SetPageDataModel(IPageDataModel model);

        
    }
}
