/*
 * Item data for grid lists: a row whose Data list holds that row's cell items, each cell itself a
 * TBGridPageListItemData. Both constructors start with an empty list.
 */
using System.Collections.Generic;

namespace LanroVik.ViewModels
{
    public class TBGridPageListItemData : TBPageListItemData
    {
        public TBGridPageListItemData(int index):
            base(index)
        {
            this.isMoreInfoItem = this.isMoreInfoItem;
            Data = new List<TBGridPageListItemData>();
        }

        public TBGridPageListItemData()
        {
            this.isMoreInfoItem = false;
            Data = new List<TBGridPageListItemData>();
        }

        public List<TBGridPageListItemData> Data
        {
            get;
            set;
        }
    }
}
