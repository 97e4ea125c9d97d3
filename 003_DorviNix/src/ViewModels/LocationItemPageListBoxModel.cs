/*
 * Supplies the page list box for a division picker. A DivisionImp is registered as the page data
 * source, and each DivisionItem it yields is copied into a LocationItemListItemData row.
 */
using LanroVik.ViewModels;
using LanroVik.MVVM;
using com.norvalia.belrivia;
using com.norvalia.communication;
using com.norvalia.common;
using System.Windows;

namespace DorviNix.ViewModels
{
    public class LocationItemPageListBoxModel : TBPageListBoxModel
    {
        public DivisionImp division { get; private set; }

        public LocationItemPageListBoxModel(bool usingMoreDataInfo = false)
        {
            division = new DivisionImp();
            this.SetPageDataModel(division);
        }

        public override void InitListItemData(TBListItemData listItemData, object data)
        {
            // Rows or data of any other type are left untouched.
            if (listItemData is LocationItemListItemData && data is DivisionItem)
            {
                LocationItemListItemData recommendShop = listItemData as LocationItemListItemData;
                DivisionItem _data = data as DivisionItem;
                recommendShop.Title = _data.DivisionName;
                recommendShop.CategoryID = _data.DivisionCode;
                // Only the exact string "0" marks a non-leaf row. "1", an empty string or null all
                // give isLeaf = true.
                if (_data.IsLeaf == "0")
                {
                    recommendShop.isLeaf = false;
                }
                else
                {
                    recommendShop.isLeaf = true;
                }

            }
        }

        public override TBListItemData CreateListItemData(int index)
        {
            return new LocationItemListItemData(index, false);
        }
    }
}
