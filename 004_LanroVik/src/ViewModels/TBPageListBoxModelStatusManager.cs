/*
 * Transition table for the loading status of the list-box page model, written as a chain of
 * explicit allowed pairs. TryTransitionStatus only answers whether moving from the current status
 * to the requested one is allowed. It changes nothing, so the caller must apply the new status
 * itself. Any pair not listed returns false, including a request for the status already held.
 */
namespace LanroVik.ViewModels
{
    public static class TBPageListBoxModelStatusManager
    {
        public static bool TryTransitionStatus(TBPageListBoxModelStatus currentStatus, TBPageListBoxModelStatus requestedStatus)
        {
            if (currentStatus == requestedStatus)
            {
                // A repeated request, such as FetchingData while already FetchingData, is refused.
                return false;
            }

            // Main cycle: InitWithoutItems, FetchingData, WaitToAddListItems, AddingListItems,
            // FinishedAddListItems, WaitToFetchMore, then FetchingData again.
            if (currentStatus == TBPageListBoxModelStatus.InitWithoutItems && requestedStatus == TBPageListBoxModelStatus.FetchingData)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.FetchingData && requestedStatus == TBPageListBoxModelStatus.WaitToAddListItems)
            {
                return true;
            }

            // FetchingData can end in WaitToAddListItems, GetDataError, NoNetworkConnection,
            // NoData or ExistCacheData.
            if (currentStatus == TBPageListBoxModelStatus.FetchingData && requestedStatus == TBPageListBoxModelStatus.GetDataError)
            {
                return true;
            }

            // Both failure states, GetDataError and NoNetworkConnection, recover only through
            // WaitToFetchMore, from which FetchingData can start again.
            if (currentStatus == TBPageListBoxModelStatus.GetDataError && requestedStatus == TBPageListBoxModelStatus.WaitToFetchMore)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.FetchingData && requestedStatus == TBPageListBoxModelStatus.NoNetworkConnection)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.NoNetworkConnection && requestedStatus == TBPageListBoxModelStatus.WaitToFetchMore)
            {
                return true;
            }

            // NoData has no outgoing pair, so once it is reached every later request returns
            // false.
            if (currentStatus == TBPageListBoxModelStatus.FetchingData && requestedStatus == TBPageListBoxModelStatus.NoData)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.WaitToFetchMore && requestedStatus == TBPageListBoxModelStatus.FetchingData)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.WaitToAddListItems && requestedStatus == TBPageListBoxModelStatus.AddingListItems)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.AddingListItems && requestedStatus == TBPageListBoxModelStatus.FinishedAddListItems)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.FinishedAddListItems && requestedStatus == TBPageListBoxModelStatus.WaitToFetchMore)
            {
                return true;
            }

            // A refresh is allowed only after items have finished adding, and its only exit is
            // FetchingData.
            if (currentStatus == TBPageListBoxModelStatus.FinishedAddListItems && requestedStatus == TBPageListBoxModelStatus.RefreshingData)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.RefreshingData && requestedStatus == TBPageListBoxModelStatus.FetchingData)
            {
                return true;
            }

            // AddingListItems ends in either FinishedAddListItems or NoMoreData; like NoData,
            // NoMoreData has no exit.
            if (currentStatus == TBPageListBoxModelStatus.AddingListItems && requestedStatus == TBPageListBoxModelStatus.NoMoreData)
            {
                return true;
            }

            // Cached data can be entered from the initial state, after items were added, or while
            // fetching. ExistCacheData then leads to WaitToAddListItems, NoNetworkConnection,
            // GetDataError or NoData, but not straight to FetchingData.
            if (currentStatus == TBPageListBoxModelStatus.InitWithoutItems && requestedStatus == TBPageListBoxModelStatus.ExistCacheData)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.FinishedAddListItems && requestedStatus == TBPageListBoxModelStatus.ExistCacheData)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.ExistCacheData && requestedStatus == TBPageListBoxModelStatus.WaitToAddListItems)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.ExistCacheData && requestedStatus == TBPageListBoxModelStatus.NoNetworkConnection)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.ExistCacheData && requestedStatus == TBPageListBoxModelStatus.GetDataError)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.ExistCacheData && requestedStatus == TBPageListBoxModelStatus.NoData)
            {
                return true;
            }

            if (currentStatus == TBPageListBoxModelStatus.FetchingData && requestedStatus == TBPageListBoxModelStatus.ExistCacheData)
            {
                return true;
            }
            // Example: TryTransitionStatus(WaitToAddListItems, FinishedAddListItems) returns false
            // because AddingListItems must come between them.
            return false;
        }
    }
}
