/*
 * Holds the location list for a grouped list box. It starts with one entry titled "所有地区", with an
 * empty CategoryID and IsHightlighted set. Assigning the same collection again changes nothing.
 */
using System.Collections.ObjectModel;

namespace DorviNix.ViewModels
{
    public class LocationGroupListBoxModel
    {
        private ObservableCollection<LocationItemListItemData> locationGroupList;
        public ObservableCollection<LocationItemListItemData> LocationGroupList
        {
            get
            {
                return locationGroupList;
            }
            set
            {
                if (value != locationGroupList)
                {
                    locationGroupList = value;

                }

            }
        }
        public LocationGroupListBoxModel()
        {
            locationGroupList = new ObservableCollection<LocationItemListItemData>();
            LocationItemListItemData locationItemListItemData = new LocationItemListItemData(0, false);
            locationItemListItemData.CategoryID = "";
            locationItemListItemData.Title = "所有地区";
            locationItemListItemData.IsHightlighted = true;
            locationGroupList.Add(locationItemListItemData);
        }
    }
}
