/*
 * Status values for the paged list model's Status property and TryGoToStatus, covering loading,
 * waiting, refreshing, error, no-connection and empty states.
 */
using System.Runtime.Serialization.Json;
using System.Windows;
using LanroVik.ViewModels;
using com.norvalia.belrivia;

namespace LanroVik.ViewModels
{
    public enum TBPageListBoxModelStatus
    {
        InitWithoutItems,

        AddingListItems,

        FinishedAddListItems,

        WaitToFetchMore,

        WaitToAddListItems,

        FetchingData,

        ExistCacheData,

        RefreshingData,
        
        GetDataError,

        NoNetworkConnection,

        NoData,

        NoMoreData
    }
}
