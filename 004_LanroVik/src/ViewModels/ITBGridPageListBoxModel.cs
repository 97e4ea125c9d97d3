/*
 * Two contracts: one carries an item count, and the other has five boolean methods that answer
 * whether to fetch first, fetch more, refresh or add items.
 */
using System.Runtime.Serialization.Json;
using System.Windows;

namespace LanroVik.ViewModels
{
    public interface ITBGridPageListBoxModel
    {
        int ItemsNum { get; set; }

    }

    public interface TBPageListBoxModelDelegate
    {
        bool TBPageListBoxModel_ShouldFetchMore();

        bool TBPageListBoxModel_ShouldFirstFetchData();

        bool TBPageListBoxModel_ShouldRefreshData();

        bool TBPageListBoxModel_ShouldNeedToFectchMore();

        bool TBPageListBoxModel_ShouldAddListItems();
    }
}
