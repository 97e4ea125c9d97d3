/*
 * Paged list model for the address list. The constructor hands the address data provider to the
 * base class. The base class then asks CreateListItemData for an empty row per index and
 * InitListItemData to fill each row from an AddressListItem. GetMethod returns the request name
 * that tags this list's responses.
 */
using LanroVik.ViewModels;
using LanroVik.Core;
using com.norvalia.belrivia;
using com.norvalia.common;
namespace DorviNix.ViewModels
{
    /// <summary>
    /// 地址管理视图绑定类
    /// </summary>
    public class AddressManageListModel : TMPageListBoxModelBase
    {
        private com.norvalia.belrivia.AddressImp addressManage;

        public AddressManageListModel() {

            if (addressManage == null) {
                addressManage = new com.norvalia.belrivia.AddressImp();
            }

            SetPageDataModel(addressManage.DataProvider_AddressList);
        }

        public override TBListItemData CreateListItemData(int index) {
            return new AddressManageListItemData(index, false);
        }

        public override void InitListItemData(TBListItemData listItemData, object data)
        {
            if (listItemData is AddressManageListItemData&&data is AddressListItem)
            {
                AddressManageListItemData item = listItemData as AddressManageListItemData;
                AddressListItem addressListItem = data as AddressListItem;
                item.AddresslistItem = addressListItem;
                // Province, city and area are joined with no separator.
                string cityString = addressListItem.Province + addressListItem.City + addressListItem.Area;
                item.City = cityString;
                item.Consignee = addressListItem.FullName;
                item.Province = addressListItem.Mobile;
                // Status 1 sets the status marker's visibility string to "Visible" and MaxWidth to
                // "335". Any other status collapses the marker and leaves MaxWidth as the item
                // already had it.
                if(addressListItem.Status == 1){
                    item.Status = "Visible";
                    item.MaxWidth = "335";
                }else{
                    item.Status = "Collapsed";
                }
                item.AddressDetail = addressListItem.AddressDetail;
            }
        }
        /// <summary>
        /// 获取方法名(一般用来区分请求响应的来源)
        /// </summary>
        /// <returns></returns>
        public override string GetMethod()
        {
            return "GET_ADDRESS_LIST_REQ";
        }
    }
}
